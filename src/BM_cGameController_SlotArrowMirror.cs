/*
 * Runs three board features of the game controller: slot machines, moving arrows and mirrors. The
 * slot coroutine takes one step every 0.05 s. It spins each unfinished slot's sprite and marks the
 * slot complete when a spin stops on image index 5. When a group's counted slots inside the 9x9
 * play window are all complete, it scores the group and sends image copies flying. The arrow
 * coroutine runs each frame: it launches arrows after a countdown and turns, teleports or stops
 * them tile by tile, and BM_SetMovingArrow retargets each arrow's position tween.
 * BM_CheckMirrorData reflects a selected tile across nearby live mirrors. Slot and arrow state
 * live as struct copies in m_lSlotMachineInfo and m_lArrowInfo, so each edit must be written back
 * before another method reads the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BM_cGameController : MonoSingleton<BM_cGameController> {
    /// <summary>
    /// Loops forever, one pass per 0.05 s. Each pass spins and blinks slots, clears bMakeCookie for
    /// groups about to stop, then scores groups that finished in this pass.
    /// </summary>
    private IEnumerator BM_CoProcess_SlotMachine() {
        int iFrmCnt = 0;
        while(true) {
            iFrmCnt++;
            // The frame counter only sets the blink phase through iFrmCnt % 16. Resetting it to 0
            // keeps it from overflowing; the phase jumps once at the wrap.
            if(iFrmCnt > 199999999) iFrmCnt = 0;

            bool bCheck = false;
            // The slots that complete in this pass.
            bool[] abDone = new bool[m_lSlotMachineInfo.Count];

            _sSlotMachineInfo sSlotInfo;
            // Each entry is a struct copy, so changes count only through the write-back at the end
            // of this loop body.
            for(int i = 0; i < m_lSlotMachineInfo.Count; i++) {
                sSlotInfo = m_lSlotMachineInfo[i];

                GameObject goObj;
                // An iSlotMachineAniCnt of -1 marks a slot that is not spinning; 0 and above count
                // spin steps.
                if(sSlotInfo.bComplete == false && sSlotInfo.iSlotMachineAniCnt > -1) {
                    goObj = sSlotInfo.goSlotMachineObj;

                    int iValue = sSlotInfo.iSlotMachineCurImgNum;

                    int iRnd;
                    while(true) {
                        iRnd = UnityEngine.Random.Range(0, sSlotInfo.iSlotMachineMaxImgCnt);
                        // Stops the same image showing twice in a row: a match with the current
                        // image moves on to the next index, wrapping from the last index to 0.
                        // Example: with 6 images, if index 5 matches the current image, index 0 is
                        // used.
                        if(297 + sSlotInfo.aiImgNum[iRnd] == iValue) {
                            iRnd++;
                            if(iRnd >= sSlotInfo.iSlotMachineMaxImgCnt) iRnd = 0;
                        }

                        sSlotInfo.iSlotMachineCurImgNum = 297 + sSlotInfo.aiImgNum[iRnd];
                        // While spinning, images 302 and 306 are never shown; the draw repeats
                        // until it gives another image.
                        if(sSlotInfo.iSlotMachineCurImgNum != 302 && sSlotInfo.iSlotMachineCurImgNum != 306) {
                            break;
                        }
                    }

                    goObj.GetComponent<SpriteRenderer>().sprite = m_asprBlocks[sSlotInfo.iSlotMachineCurImgNum];

                    // A spin lasts 15 steps, about 0.75 s at one step per pass. On the 15th step
                    // the counter goes to -1 and the slot stops. The slot completes only if the
                    // last pick was index 5 of aiImgNum; otherwise it stays incomplete, and this
                    // loop does not restart it.
                    sSlotInfo.iSlotMachineAniCnt += 1;
                    if(sSlotInfo.iSlotMachineAniCnt >= 15) {
                        sSlotInfo.iSlotMachineAniCnt = -1;
                        if(iRnd == 5) {
                            sSlotInfo.bComplete = true;

                            sSlotInfo.goSlotMachineEfObj.SetActive(true);

                            bCheck = true;
                            abDone[i] = true;
                        }
                    }
                }
                if(sSlotInfo.bComplete == true) {
                    goObj = sSlotInfo.goSlotMachineEfObj;
                    // Blink cycle of 16 passes (0.8 s): phases 0 to 9 are opaque, phases 10, 11,
                    // 14 and 15 are half transparent, and phases 12 and 13 are invisible.
                    switch(iFrmCnt % 16) {
                    case 0x00: case 0x01: case 0x02: case 0x03: case 0x04: case 0x05: case 0x06: case 0x07: case 0x08: case 0x09:
                        goObj.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f); break;
                    case 0x0A: case 0x0B: case 0x0E: case 0x0F:
                        goObj.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f); break;
                    case 0x0C: case 0x0D:
                        goObj.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f); break;
                    }
                }
                // Stores the edited copy; without this, the spin, completion and image changes
                // would be lost.
                m_lSlotMachineInfo[i] = sSlotInfo;
            }

            for(int i = 0; i < m_lSlotMachineInfo.Count; i++) {
                _sSlotMachineInfo sTemp = m_lSlotMachineInfo[i];
                // A count of 13 means the slot is two steps from stopping. At that point
                // bMakeCookie is cleared on every slot with the same group index, not only on this
                // one.
                if(sTemp.iSlotMachineAniCnt == 13) {
                    _sSlotMachineInfo sInfo = m_lSlotMachineInfo[i];

                    int iValue = sInfo.iSlotMachineIndex;
                    for(int j = 0; j < m_lSlotMachineInfo.Count; j++) {
                        _sSlotMachineInfo sTemp2 = m_lSlotMachineInfo[j];
                        if(sTemp2.iSlotMachineIndex == iValue) {
                            sSlotInfo = m_lSlotMachineInfo[j];
                            sSlotInfo.bMakeCookie = false;
                            m_lSlotMachineInfo[j] = sSlotInfo;
                        }
                    }
                }
            }

            // bCheck is set only when some slot completed in this pass, so the group scan runs
            // only then.
            if(bCheck == true) {
                // Group indices run from 1 through m_iSlotMachineMaxIdxCnt inclusive.
                for(int i = 1; i <= m_iSlotMachineMaxIdxCnt; i++) {
                    int iValue = 0;
                    bool bNewDone = false;
                    for(int j = 0; j < m_lSlotMachineInfo.Count; j++) {
                        _sSlotMachineInfo sTemp = m_lSlotMachineInfo[j];
                        if(sTemp.iSlotMachineIndex != i) continue;

                        _sSlotMachineInfo sTemp2 = m_lSlotMachineInfo[j];
                        // Only slots of types 0 to 2 that lie inside the 9x9 window starting at
                        // (m_iStartTile1, m_iStartTile2) count toward a group. A group with no
                        // such slots keeps iValue 0 and is skipped.
                        if(sTemp2.iSlotMachineType > 2) continue;

                        if(m_lSlotMachineInfo[j].ix < m_iStartTile1 || m_lSlotMachineInfo[j].ix >= m_iStartTile1 + 9) continue;
                        if(m_lSlotMachineInfo[j].iy < m_iStartTile2 || m_lSlotMachineInfo[j].iy >= m_iStartTile2 + 9) continue;

                        // A single incomplete counted slot sets iValue to 1 and ends the scan for
                        // this group.
                        if(!m_lSlotMachineInfo[j].bComplete) {
                            iValue = 1;
                            break;
                        }
                        else {
                            iValue = 2;
                            if(abDone[j]) bNewDone = true;
                            // Set for each complete slot met, even if a later slot of the same
                            // group turns out to be incomplete; it holds the zero-based group
                            // index.
                            m_iUIMissionChkCnt = m_lSlotMachineInfo[j].iSlotMachineIndex - 1;
                        }
                    }
                    // A group is awarded once: on the pass where one of its own counted slots
                    // completes and leaves none of them incomplete.
                    if(iValue == 2 && bNewDone) {
                        BM_SetPlayScore(1500);

                        // This loop visits every complete slot of the group without the type and
                        // window filters used above. Types above 2 match no case and do nothing.
                        for(int j = 0; j < m_lSlotMachineInfo.Count; j++) {
                            _sSlotMachineInfo sTemp = m_lSlotMachineInfo[j];
                            if(sTemp.iSlotMachineIndex != i) continue;
                            _sSlotMachineInfo sTemp2 = m_lSlotMachineInfo[j];
                            if(sTemp2.bComplete == false) continue;

                            _sSlotMachineInfo sTemp3 = m_lSlotMachineInfo[j];
                            switch(sTemp3.iSlotMachineType) {
                            case 0:
                                {
                                    int iIndex;
                                    // Type 0: the UI builds a sprite from the slot's current
                                    // image, places it at the slot's cookie position (37 units
                                    // lower on y) and flies it to v3Pos, the spot returned for
                                    // this group's mission entry.
                                    float fPosX = BM_PosCookie2Char(0, m_lSlotMachineInfo[j].ix, AdjustCookieCharUIPosGap(4));
                                    float fPosY = BM_PosCookie2Char(1, m_lSlotMachineInfo[j].iy, AdjustCookieCharUIPosGap(5) - 37.0f);

                                    _sSlotMachineInfo sTemp4 = m_lSlotMachineInfo[j];
                                    iIndex = sTemp4.iSlotMachineCurImgNum;

                                    Vector3 v3Pos;
                                    GameObject goImg = MonoSingleton<BM_cUI_Ingame>.Instance.TransformMissionObject(out v3Pos, iIndex, m_lSlotMachineInfo[j].iSlotMachineIndex - 1, false);

                                    goImg.layer = 5;

                                    goImg.transform.localPosition = new Vector3(fPosX, fPosY, 0.0f);
                                    goImg.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
                                    goImg.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                                    MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(3);

                                    // m_iIngameMapNum is passed through unchanged; the flight ends
                                    // at the x and y of v3Pos.
                                    StartCoroutine(BM_CoFlyUIObject(goImg, 7, m_iIngameMapNum, 1, 2, 1.0f, v3Pos.x, v3Pos.y, 0.5f));
                                }
                                break;

                            case 1:
                            case 2:
                                {
                                    _sSlotMachineInfo sTemp4 = m_lSlotMachineInfo[j];
                                    // iValue is no longer needed as the group result, so it is
                                    // reused as the tile code to search for: SPAWNRATIO_W for type
                                    // 1, 25 for type 2.
                                    if(sTemp4.iSlotMachineType == 1) iValue = SPAWNRATIO_W;
                                    else if(sTemp4.iSlotMachineType == 2) iValue = 25;

                                    _sSlotMachineInfo sTemp5 = m_lSlotMachineInfo[j];
                                    int iIndex = sTemp5.iSlotMachineCurImgNum;

                                    bool bFlyCheck;
                                    for(int k = 0; k < m_iMapSizeH; k++) {
                                        for(int l = 0; l < m_iMapSizeW; l++) {
                                            bFlyCheck = false;
                                            _sTileInfo sTile = m_asTile[k, l];
                                            // A tile matches when i6B_123 equals the code, or when
                                            // i6B_123 is 26 and one digit of i6B_45 is 0: the ones
                                            // digit for type 1, the tens digit for type 2.
                                            // Example: i6B_45 = 30 matches type 1 (30 % 10 = 0)
                                            // but not type 2 (30 / 10 = 3).
                                            if(sTile.i6B_123 == iValue) {
                                                bFlyCheck = true;
                                            }
                                            if(sTile.i6B_123 == 26) {
                                                if(iValue == SPAWNRATIO_W && sTile.i6B_45 % 10 == 0) {
                                                    bFlyCheck = true;
                                                }
                                                else if(iValue == 25 && sTile.i6B_45 / 10 == 0) {
                                                    bFlyCheck = true;
                                                }
                                            }

                                            // Each matching tile gets its own copy of the slot's
                                            // image. The copy starts at the slot's tile, 37 units
                                            // lower, flies to the matching tile, and plays a
                                            // sound.
                                            if(bFlyCheck) {
                                                GameObject goNewObj = Instantiate<GameObject>(m_goBlocks);

                                                goNewObj.GetComponent<SpriteRenderer>().sortingOrder = 0;
                                                goNewObj.GetComponent<SpriteRenderer>().sprite = m_asprBlocks[iIndex];

                                                goNewObj.layer = 10;

                                                goNewObj.transform.parent = trEtc;
                                                goNewObj.transform.localPosition = new Vector3(m_lSlotMachineInfo[j].ix * TILE_SIZE, -m_lSlotMachineInfo[j].iy * TILE_SIZE - 37, 0.0f);
                                                goNewObj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
                                                goNewObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                                                MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(3);

                                                // The id packs row and column as k * 100 + l; for
                                                // example, row 3, column 5 gives 305. The kind
                                                // argument works out to 9 for type 1 and 10 for type
                                                // 2.
                                                StartCoroutine(BM_CoFlyUIObject(goNewObj, 9 + m_lSlotMachineInfo[j].iSlotMachineType - 1, k * 100 + l, 3, 2, 1.0f, l * TILE_SIZE, -k * TILE_SIZE, 0.0f));
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }

            // Sets the step rate, and with it the spin length and blink timing above.
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Runs each frame. A positive iArrowActiveCnt counts up until the arrow launches as a moving
    /// object. While any arrow is counting or moving, showtime 14 stays on; once none is, it is
    /// switched off.
    /// </summary>
    private IEnumerator BM_CoProcess_Arrow() {
        Vector3 v3Start = new Vector3();

        int iMvIdx1 = 0;
        int iMvIdx2 = 0;

        int[] iTempDir = new int[3];

        _sArrowInfo sArrowInfo;
        while(true) {
            // Stays true only if no arrow is counting down and none has an object this frame.
            bool bCheck = true;
            for(int i = 0; i < m_lArrowInfo.Count; i++) {
                sArrowInfo = m_lArrowInfo[i];

                int iDrawX, iDrawY;

                if(sArrowInfo.iArrowActiveCnt > 0) {
                    bCheck = false;

                    // Called only when no showtime is playing, so showtime 14 is not restarted
                    // every frame.
                    if(bShowtimePlay == false) BM_SetShowtime(14, true);

                    sArrowInfo.iArrowActiveCnt += 1;
                    // Starting from 1, the count passes 15 after 15 frames. Resetting it to 0
                    // makes this launch happen once; the preview object is destroyed first.
                    if(sArrowInfo.iArrowActiveCnt > 15) {
                        sArrowInfo.iArrowActiveCnt = 0;
                        if(sArrowInfo.goArrowObjShow != null) {
                            Destroy(sArrowInfo.goArrowObjShow);
                            sArrowInfo.goArrowObjShow = null;
                        }

                        iMvIdx1 = sArrowInfo.ix;
                        iMvIdx2 = sArrowInfo.iy;

                        iDrawX = iMvIdx1 * TILE_SIZE;
                        iDrawY = -iMvIdx2 * TILE_SIZE;
                        StartCoroutine(BM_CoStartInGameEf(87, null, -1, -1, iDrawX, iDrawY, 0.0f, 0.0f, 0, 0.0f));

                        // BM_SetBlockImg takes row, then column, so the indices are passed in that
                        // order.
                        BM_SetBlockImg(iMvIdx2, iMvIdx1, 3, null);

                        sArrowInfo.goArrowObj = Instantiate<GameObject>(m_goBlocks);
                        sArrowInfo.trsArrow = sArrowInfo.goArrowObj.transform;

                        sArrowInfo.trsArrow.parent = trCookieRoot;

                        sArrowInfo.goArrowObj.layer = 10;

                        sArrowInfo.goArrowObj.GetComponent<SpriteRenderer>().sortingOrder = 0;
                        // The launched arrow uses sprite 183 at z 1 under trCookieRoot, placed on
                        // its start tile.
                        sArrowInfo.goArrowObj.GetComponent<SpriteRenderer>().sprite = m_asprBlocks[183];

                        m_v3SetValue.Set(iMvIdx1 * TILE_SIZE, -iMvIdx2 * TILE_SIZE, 1.0f);
                        sArrowInfo.trsArrow.localPosition = m_v3SetValue;

                        // BM_SetMovingArrow reads and writes m_lArrowInfo[i], so the copy is
                        // stored before the call and reloaded after it. Skipping either step loses
                        // the new object or the tween and bStart changes at the write-back below.
                        m_lArrowInfo[i] = sArrowInfo;
                        BM_SetMovingArrow(i, iMvIdx2, iMvIdx1);

                        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(37);

                        sArrowInfo = m_lArrowInfo[i];
                    }
                }
                // Unity's bool test on the object is false both for null and for an object already
                // destroyed.
                if(sArrowInfo.goArrowObj) {
                    bCheck = false;

                    if(bShowtimePlay == false) BM_SetShowtime(14, true);

                    if(sArrowInfo.bStart) {
                        v3Start = sArrowInfo.trsArrow.localPosition;
                        iDrawX = (int)v3Start.x;
                        iDrawY = (int)sArrowInfo.trsArrow.localPosition.y;

                        // Turns the tween's current position into a tile by adding 37 before
                        // integer division. y is negated because rows grow downward while y falls.
                        int iSelX = (iDrawX + 37) / TILE_SIZE;
                        int iSelY = -(iDrawY - 37) / TILE_SIZE;

                        // Arrows more than 2 tiles outside the 9x9 window are destroyed. The
                        // continue skips the write-back, so the list keeps the destroyed object,
                        // and the bool test above reads false for it on later frames.
                        if(iSelX < m_iStartTile1 - 2 || iSelX >= m_iStartTile1 + 9 + 2 || iSelY < m_iStartTile2 - 2 || iSelY >= m_iStartTile2 + 9 + 2) {
                            Destroy(sArrowInfo.goArrowObj);
                            sArrowInfo.goArrowObj = null;
                            continue;
                        }
                        else if(iSelX >= m_iStartTile1 && iSelX < m_iStartTile1 + 9 && iSelY >= m_iStartTile2 && iSelY < m_iStartTile2 + 9) {
                            // iTarx and iTary hold the last tile acted on, so a tile crossed over
                            // several frames triggers its action once.
                            if(iSelX != sArrowInfo.iTarx || iSelY != sArrowInfo.iTary) {

                                int iCenX = iSelX * TILE_SIZE;
                                int iCenY = -iSelY * TILE_SIZE;
                                // Action waits until the arrow is within 30 units of the tile
                                // centre on both axes, so turns and pipes take effect near the
                                // middle of the tile.
                                if(iCenX - 30 < iDrawX && iCenX + 30 > iDrawX && iCenY - 30 < iDrawY && iCenY + 30 > iDrawY) {
                                    sArrowInfo.iTarx = iSelX;
                                    sArrowInfo.iTary = iSelY;

                                    // sTile is copied before any removal, so the checks below see
                                    // the tile as it was. Order: if a kind 4 block is removed, the
                                    // arrow is destroyed. Otherwise, when BM_CheckArrow is false,
                                    // the tile turns the arrow, pipes it, or has kinds 0, 2 and 3
                                    // removed repeatedly until a removal fails.
                                    _sTileInfo sTile = m_asTile[iSelY, iSelX];

                                    if(BM_RemoveTileBlock(4, iSelY, iSelX, 0)) {
                                        Destroy(sArrowInfo.goArrowObj);
                                        sArrowInfo.goArrowObj = null;
                                    }
                                    else if(BM_CheckArrow(iSelY, iSelX) == false) {
                                        // Codes 11 to 16 turn the arrow. Even codes swap
                                        // directions 1 and 2, 5 and 7, and 6 and 8. Odd codes swap
                                        // 3 and 4, 5 and 6, and 7 and 8. Any other direction
                                        // passes straight through with no new tween.
                                        if(sTile.i4B_123 >= 11 && sTile.i4B_123 <= 16) {
                                            switch(sTile.i4B_123 % 2) {
                                            case 0:
                                                switch(sArrowInfo.iArrowDir) {
                                                // Each turn stores the copy, calls BM_SetMovingArrow
                                                // so the tween restarts along the new direction,
                                                // then reloads the copy.
                                                case 1: sArrowInfo.iArrowDir = 2; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;
                                                case 2: sArrowInfo.iArrowDir = 1; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;

                                                case 5: sArrowInfo.iArrowDir = 7; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;
                                                case 7: sArrowInfo.iArrowDir = 5; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;
                                                case 8: sArrowInfo.iArrowDir = 6; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;
                                                case 6: sArrowInfo.iArrowDir = 8; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;
                                                }
                                                break;
                                            case 1:
                                                switch(sArrowInfo.iArrowDir) {
                                                case 3: sArrowInfo.iArrowDir = 4; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;
                                                case 4: sArrowInfo.iArrowDir = 3; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;

                                                case 5: sArrowInfo.iArrowDir = 6; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;
                                                case 7: sArrowInfo.iArrowDir = 8; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;
                                                case 8: sArrowInfo.iArrowDir = 7; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;
                                                case 6: sArrowInfo.iArrowDir = 5; m_lArrowInfo[i] = sArrowInfo; BM_SetMovingArrow(i, iSelY, iSelX); sArrowInfo = m_lArrowInfo[i]; break;
                                                }
                                                break;
                                            }
                                        }
                                        else if(BM_IsPipeImgTile(iSelY, iSelX) == true) {
                                            bool bCheckPipe;
                                            int iPipeDir;
                                            int iBaseX, iBaseY;

                                            // In end: the arrow is accepted if its direction
                                            // equals the pipe's in direction or either side
                                            // direction from GetSideDirMoving. It then jumps to
                                            // the out tile and takes the out direction.
                                            if(sTile.iD1_34 > 0) {
                                                bCheckPipe = false;
                                                iPipeDir = m_asPipeInfo[sTile.iD1_34].iPipeInDir;
                                                iTempDir[0] = iPipeDir;
                                                iTempDir[1] = GetSideDirMoving(iTempDir[0], 0);
                                                iTempDir[2] = GetSideDirMoving(iTempDir[0], 1);
                                                for(int j = 0; j < 3; j++) {
                                                    if(iTempDir[j] == sArrowInfo.iArrowDir) {
                                                        bCheckPipe = true;
                                                        break;
                                                    }
                                                }

                                                if(bCheckPipe) {
                                                    iBaseX = m_asPipeInfo[sTile.iD1_34].iPipeOutTileX;
                                                    iBaseY = m_asPipeInfo[sTile.iD1_34].iPipeOutTileY;
                                                    sArrowInfo.ix = iBaseX;
                                                    sArrowInfo.iy = iBaseY;
                                                    sArrowInfo.iArrowDir = m_asPipeInfo[sTile.iD1_34].iPipeOutDir;

                                                    v3Start.Set(iBaseX * TILE_SIZE, -iBaseY * TILE_SIZE, 0.0f);
                                                    // The position is set before retargeting, so
                                                    // SetStartToCurrentValue starts the new tween at the
                                                    // jump location.
                                                    sArrowInfo.trsArrow.localPosition = v3Start;

                                                    m_lArrowInfo[i] = sArrowInfo;
                                                    BM_SetMovingArrow(i, iBaseY, iBaseX);
                                                    sArrowInfo = m_lArrowInfo[i];
                                                }
                                            }
                                            // Out end, in reverse: accepted directions come from
                                            // BM_GetBlockBackDir of the out direction at the out
                                            // tile, and the arrow jumps to the in tile with the in
                                            // direction. Both ends are tested for the same tile,
                                            // and this test sees the direction left by the one
                                            // above.
                                            if(sTile.iD1_56 > 0) {
                                                bCheckPipe = false;
                                                iBaseX = m_asPipeInfo[sTile.iD1_56].iPipeOutTileX;
                                                iBaseY = m_asPipeInfo[sTile.iD1_56].iPipeOutTileY;
                                                iPipeDir = BM_GetBlockBackDir(m_asPipeInfo[sTile.iD1_56].iPipeOutDir, iBaseY, iBaseX);
                                                iTempDir[0] = iPipeDir;
                                                iTempDir[1] = GetSideDirMoving(iTempDir[0], 0);
                                                iTempDir[2] = GetSideDirMoving(iTempDir[0], 1);
                                                for(int j = 0; j < 3; j++) {
                                                    if(iTempDir[j] == sArrowInfo.iArrowDir) {
                                                        bCheckPipe = true;

                                                        break;
                                                    }
                                                }

                                                if(bCheckPipe) {
                                                    iBaseX = m_asPipeInfo[sTile.iD1_56].iPipeInTileX;
                                                    iBaseY = m_asPipeInfo[sTile.iD1_56].iPipeInTileY;
                                                    sArrowInfo.ix = iBaseX;
                                                    sArrowInfo.iy = iBaseY;
                                                    sArrowInfo.iArrowDir = m_asPipeInfo[sTile.iD1_56].iPipeInDir;

                                                    v3Start.Set(iBaseX * TILE_SIZE, -iBaseY * TILE_SIZE, 0.0f);
                                                    sArrowInfo.trsArrow.localPosition = v3Start;

                                                    m_lArrowInfo[i] = sArrowInfo;
                                                    BM_SetMovingArrow(i, iBaseY, iBaseX);
                                                    sArrowInfo = m_lArrowInfo[i];
                                                }
                                            }
                                        }
                                        else {
                                            while(BM_RemoveTileBlock(0, iSelY, iSelX, 0)) ;
                                            while(BM_RemoveTileBlock(2, iSelY, iSelX, 2)) ;
                                            while(BM_RemoveTileBlock(3, iSelY, iSelX, 0)) ;
                                        }
                                    }
                                }
                            }
                        }
                        else continue;
                    }
                }

                // Stores this frame's changes; the branches that continue skip it.
                m_lArrowInfo[i] = sArrowInfo;
            }

            // Ends the arrow showtime only if it is the one playing, so other showtimes are left
            // alone.
            if(bCheck && bShowtimePlay && iShowtimeType == 14) BM_SetShowtime(0, false);

            yield return null;
        }
    }

    /// <summary>
    /// Points the arrow along its direction and sends it from the tile passed in (row nTarIdx2,
    /// column nTarIdx1): its start tile at launch, or the tile where it turns.
    /// </summary>
    private void BM_SetMovingArrow(int i, int nTarIdx2, int nTarIdx1) {
        // Sound 36 plays on every launch and every turn.
        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(36);

        _sArrowInfo sArrowInfo = m_lArrowInfo[i];
        // Direction 1 is unrotated, 2 is 180, 3 is -90 and 4 is -270. The diagonals 5, 7, 8 and 6
        // step by -90 from -45. An unlisted direction keeps the old rotation.
        switch(sArrowInfo.iArrowDir) {
        case 1: sArrowInfo.trsArrow.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -0.0f)); break;
        case 2: sArrowInfo.trsArrow.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f)); break;
        case 3: sArrowInfo.trsArrow.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -90.0f)); break;
        case 4: sArrowInfo.trsArrow.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -270.0f)); break;
        case 5: sArrowInfo.trsArrow.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -45.0f)); break;
        case 7: sArrowInfo.trsArrow.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -135.0f)); break;
        case 8: sArrowInfo.trsArrow.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -225.0f)); break;
        case 6: sArrowInfo.trsArrow.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -315.0f)); break;
        }

        // Once bStart is set, the arrow coroutine starts reading tile positions from the tween.
        sArrowInfo.bStart = true;

        // The first call adds the tween; later calls reuse it and take the else branch.
        TweenPosition tween = sArrowInfo.goArrowObj.GetComponent<TweenPosition>();
        if(tween == null) {
            tween = sArrowInfo.goArrowObj.AddComponent<TweenPosition>();

            // The target is 1332 units away along the direction and is reached in 3 s, about 444
            // units per second. Diagonals move 1332 on both axes, about 1884 units in all.
            // Example: an arrow at row 2, column 3 with direction 4 goes from (3 * TILE_SIZE, -2 *
            // TILE_SIZE) to x + 1332.
            Vector3 from = new Vector3(nTarIdx1 * TILE_SIZE, -nTarIdx2 * TILE_SIZE, 0.0f);
            tween.from = from;
            tween.duration = 3.0f;
            // to is assigned after PlayForward but before the tween's next update, so the first
            // frame already uses it.
            tween.PlayForward();

            Vector3 to = from;

            switch(sArrowInfo.iArrowDir) {
            case 1: to.y -= 1332.0f; break;
            case 2: to.y += 1332.0f; break;
            case 3: to.x -= 1332.0f; break;
            case 4: to.x += 1332.0f; break;
            case 5: to.x -= 1332.0f; to.y -= 1332.0f; break;
            case 7: to.x -= 1332.0f; to.y += 1332.0f; break;
            case 8: to.x += 1332.0f; to.y += 1332.0f; break;
            case 6: to.x += 1332.0f; to.y -= 1332.0f; break;
            }

            tween.to = to;
        }
        else {
            // When the arrow turns, the new path starts from where it is now, and the target is
            // measured from the turn tile.
            tween.SetStartToCurrentValue();
            tween.ResetToBeginning();
            tween.duration = 3.0f;

            // These offsets match the first-launch table above, so a turned arrow keeps the same
            // reach from its turn tile.
            Vector3 to = new Vector3(nTarIdx1 * TILE_SIZE, -nTarIdx2 * TILE_SIZE, 0.0f);
            switch(sArrowInfo.iArrowDir) {
            case 1: to.y -= 1332.0f; break;
            case 2: to.y += 1332.0f; break;
            case 3: to.x -= 1332.0f; break;
            case 4: to.x += 1332.0f; break;
            case 5: to.x -= 1332.0f; to.y -= 1332.0f; break;
            case 7: to.x -= 1332.0f; to.y += 1332.0f; break;
            case 8: to.x += 1332.0f; to.y += 1332.0f; break;
            case 6: to.x += 1332.0f; to.y -= 1332.0f; break;
            }

            tween.to = to;
            tween.PlayForward();
        }

        // Callers keep their own copies and must reload them after this store.
        m_lArrowInfo[i] = sArrowInfo;
    }

    /// <summary>
    /// For each live mirror, the selected tile (row nSelIdx2, column nSelIdx1) is checked: it must
    /// lie within 4 tiles along the mirror's axis. It is then reflected across the mirror and
    /// recorded once per selected tile, starting the mirror show with sprImg.
    /// </summary>
    private void BM_CheckMirrorData(int nSelIdx2, int nSelIdx1, Sprite sprImg) {
        if(m_lMirrorInfo.Count == 0) return;

        int iTarTile1 = 0, iTarTile2 = 0;
        float fPosX, fPosY;
        bool bCheck = false;

        _sMirrorInfo sMirrorInfo;
        _sMirrorData sMirrorData, sTempData;
        for(int i = 0; i < m_lMirrorInfo.Count; i++) {
            bCheck = false;
            sMirrorInfo = m_lMirrorInfo[i];
            if(sMirrorInfo.bMirrorLive == false) continue;

            // Direction 0 needs the same row; direction 1 needs the same column; other directions
            // never qualify. A distance of 0 is allowed, and the target is then the selected tile
            // itself.
            if(sMirrorInfo.iMirrorDir == 0) {
                if(sMirrorInfo.iPosy == nSelIdx2 && Mathf.Abs(sMirrorInfo.iPosx - nSelIdx1) <= 4) bCheck = true;
            }
            else if(sMirrorInfo.iMirrorDir == 1) {
                if(sMirrorInfo.iPosx == nSelIdx1 && Mathf.Abs(sMirrorInfo.iPosy - nSelIdx2) <= 4) bCheck = true;
            }

            // Example for direction 0: mirror at column 6 and selected column 4 give target 6 + (6
            // - 4) = 8. Direction 1: mirror at row 5 and selected row 7 give 5 - (7 - 5) = 3.
            if(sMirrorInfo.iMirrorDir == 0) {
                iTarTile1 = sMirrorInfo.iPosx + (sMirrorInfo.iPosx - nSelIdx1);
                iTarTile2 = sMirrorInfo.iPosy;
            }
            else if(sMirrorInfo.iMirrorDir == 1) {
                iTarTile1 = sMirrorInfo.iPosx;
                iTarTile2 = sMirrorInfo.iPosy - (nSelIdx2 - sMirrorInfo.iPosy);
            }

            // Targets outside the 9x9 window, or on a block tile, skip this mirror. This check
            // runs before bCheck is used.
            if(iTarTile1 < m_iStartTile1 || iTarTile1 >= m_iStartTile1 + 9) continue;
            if(iTarTile2 < m_iStartTile2 || iTarTile2 >= m_iStartTile2 + 9) continue;

            if(BM_IsBlockTile(iTarTile2, iTarTile1)) continue;
            
            if(bCheck == true) {
                bCheck = false;

                sMirrorInfo = m_lMirrorInfo[i];
                // A selected tile already recorded for this mirror is not added again, so repeated
                // selections start no new show.
                if(sMirrorInfo.lMirrorData.Count == 0) bCheck = true;
                else {
                    bCheck = true;
                    for(int j = 0; j < sMirrorInfo.lMirrorData.Count; j++) {
                        sTempData = sMirrorInfo.lMirrorData[j];
                        if(sTempData.iSely == nSelIdx2 && sTempData.iSelx == nSelIdx1) {
                            bCheck = false;

                            break;
                        }
                    }
                }

                if(bCheck == true) {
                    // Effect 19 starts only while the mirror has no active effect object. Index i
                    // ties the effect to this mirror.
                    if(sMirrorInfo.goMirrorActiveEf == null) {
                        fPosX = sMirrorInfo.iPosx * TILE_SIZE;
                        fPosY = -sMirrorInfo.iPosy * TILE_SIZE;
                        StartCoroutine(BM_CoStartInGameEf(19, null, i, -1, (int)fPosX, (int)fPosY, 0.0f, 0.0f, 0, 0.0f));
                    }

                    sMirrorData = new _sMirrorData();
                    sMirrorData.iSely = nSelIdx2;
                    sMirrorData.iSelx = nSelIdx1;

                    sMirrorData.iTarx = iTarTile1;
                    sMirrorData.iTary = iTarTile2;

                    sMirrorData.sBaseInfo = new _sTileInfo();
                    sMirrorData.sModiInfo = new _sTileInfo();

                    // sBaseInfo keeps a copy of the selected tile's state at selection time.
                    sMirrorData.sBaseInfo = m_asTile[nSelIdx2, nSelIdx1];

                    sMirrorInfo.lMirrorData.Add(sMirrorData);

                    // The show runs from the selected tile toward the mirror's tile with sprImg
                    // and 0.5f.
                    BM_StartMirrorShow(0, sMirrorData.iSely, sMirrorData.iSelx, sMirrorInfo.iPosy, sMirrorInfo.iPosx, sprImg, 0.5f);
                }
            }
        }
    }
}
