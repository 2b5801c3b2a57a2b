/*
 * Manages cookies and effects on a grid where m_acCookie and m_asTile are indexed [row, col] and a
 * cell's local position is (col * TILE_SIZE, -row * TILE_SIZE). BM_CanComingCookie decides whether
 * a cell can be filled by looking at the cell behind it and two side cells. BM_CreateCookie places
 * a pooled cookie in a cell. BM_CoStartInGameEf spawns numbered effects and gives each a parent,
 * layer, sorting order and lifetime, and some effects carry out game actions. BM_RemoveSkillTile
 * clears a cell for skills. Some effects depend on call order: effect 12 must store a rainbow
 * center before effect 11 reads it, and a rainbow cookie created here starts effect 63, which
 * stores itself on the cookie.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class BM_cGameController : MonoSingleton<BM_cGameController>
{
    /* ÄíŰ °øÀ¯ ÁÖ¼Ò Ã¼Å© */
    bool BM_CanComingCookie(int iIdxy, int iIdxx)
    {
        _sTileInfo _asTile;
        // Slot 0 holds the straight direction back from the cell. Slots 1 and 2 hold the two
        // side-moving directions that GetSideDirMoving derives from it with modes 0 and 1. Codes
        // 1-4 step one cell orthogonally and codes 5-8 step diagonally, as the switches below
        // show.
        int[] arriBackDir = new int[3];
        int[] arriDestDir = new int[3];
        int iOppSideDir = 0;
        int iTx = 0, iTy = 0;
        int iDir = BM_GetBlockDir(iIdxy, iIdxx);   //¸ñ¿ä ÆÄÀÏ ÇöÀç ÅÏ Ä¿»ö
        arriBackDir[0] = BM_GetBlockBackDir(BM_GetBlockDir(iIdxy, iIdxx), iIdxy, iIdxx);   //¸ñ¿äÆÄÀÏÀÇ ·çÆ® ÅÏ Ä¿»ö
        arriBackDir[1] = GetSideDirMoving(arriBackDir[0], 0); //½ÇÁ¦ ÇÑÄ­ ¿À¸¥Âʹæ
        arriBackDir[2] = GetSideDirMoving(arriBackDir[0], 1);    //½ÇÁ¦ ÇÑÄ­ ¿À¸¥ÂÊ ´ë°¢¼±¹æÇâ

        // These never change inside the loop, so all three candidate cells are offsets from the
        // tested cell itself, not a chain of steps.
        int iCheckIdxx = iIdxx;
        int iCheckIdxy = iIdxy;
        for (int i = 0; i < 3; i++)
        {
            // The straight candidate only handles the orthogonal codes and the side candidates
            // only handle the diagonal codes. A code outside the handled set leaves iTx and iTy at
            // the previous candidate's values, or at 0,0 on the first pass.
            if (i == 0)
            {
                switch (arriBackDir[i])
                {
                    case 1:
                        iTx = iCheckIdxx; iTy = iCheckIdxy + 1;
                        break;
                    case 2:
                        iTx = iCheckIdxx; iTy = iCheckIdxy - 1;
                        break;
                    case 3:
                        iTx = iCheckIdxx - 1; iTy = iCheckIdxy;
                        break;
                    case 4:
                        iTx = iCheckIdxx + 1; iTy = iCheckIdxy;
                        break;
                }
            }
            else
            {
                switch (arriBackDir[i])
                {
                    case 5:
                        iTx = iCheckIdxx - 1; iTy = iCheckIdxy + 1;
                        break;
                    case 7:
                        iTx = iCheckIdxx - 1; iTy = iCheckIdxy - 1;
                        break;
                    case 8:
                        iTx = iCheckIdxx + 1; iTy = iCheckIdxy - 1;
                        break;
                    case 6:
                        iTx = iCheckIdxx + 1; iTy = iCheckIdxy + 1;
                        break;
                }
            }

            //¹æÇâ¿¡ ÀÖ´Â ÄíŰ
            if (m_acCookie[iTy, iTx] != null && BM_IsMovingCookieTile(iTy, iTx))
            {
                // A moving cookie in the first occupied candidate settles the answer at once, and
                // later candidates are not checked. iOppSideDir is the step from that neighbour
                // back toward the tested cell. For example, back direction 1 puts the neighbour at
                // row+1, so iOppSideDir is 2 (row-1). The check passes if the neighbour's own
                // direction or either of its side directions equals 2.
                switch (arriBackDir[i])
                {
                    case 1: iOppSideDir = 2; break;
                    case 2: iOppSideDir = 1; break;
                    case 3: iOppSideDir = 4; break;
                    case 4: iOppSideDir = 3; break;

                    case 5: iOppSideDir = 8; break;
                    case 6: iOppSideDir = 7; break;
                    case 7: iOppSideDir = 6; break;
                    case 8: iOppSideDir = 5; break;
                }
                arriDestDir[0] = BM_GetBlockDir(iTy, iTx);//ĵ½ºÆ®
                arriDestDir[1] = GetSideDirMoving(arriDestDir[0], 0); //½ÇÁ¦ ÇÑÄ­ ¿À¸¥Âʹæ
                arriDestDir[2] = GetSideDirMoving(arriDestDir[0], 1);    //½ÇÁ¦ ÇÑÄ­ ¿À¸¥ÂÊ ´ë°¢¼±¹æÇâ

                for (int TDir = 0; TDir < 3; TDir++)
                {
                    if (iOppSideDir == arriDestDir[TDir])
                        return true;
                }
                return false;
            }
            _asTile = m_asTile[iTy, iTx];

            // Spawn tiles count as a source only when directly behind the cell, never diagonally.
            if (i == 0 && BM_IsSpawnFromTile(iTy, iTx))
            {
                //½ºÆù Å¸ÀÏÀ̸é ±×³É ´ã´Â´Ù
                return true;
            }

            //ÆÄÀÌÇø¿¡¼­ ¸ý¾ÆÁÜ, ÁÖÀÎ°ø Æ´¸³
            if (i == 0 && m_asTile[iTy, iTx].iD1_56 > 0 && BM_GetSimpleBackDir(m_asTile[iTy, iTx].iD1_2) == arriBackDir[i])
            {
                //¹æÇâÀÌ °°À»ì
                int iPipeInX = m_asPipeInfo[m_asTile[iTy, iTx].iD1_56].iPipeInTileX;
                int iPipeInY = m_asPipeInfo[m_asTile[iTy, iTx].iD1_56].iPipeInTileY;
                int iPipeOutDir = m_asPipeInfo[m_asTile[iTy, iTx].iD1_56].iPipeInDir;

                // When the straight neighbour is a pipe exit whose simple back direction matches,
                // the search jumps to the pipe's entrance. It steps one cell behind the entry tile
                // in the back direction of the stored entry direction, and the final test below
                // then uses that cell instead of the exit.
                switch (BM_GetBlockBackDir(iPipeOutDir, iPipeInY, iPipeInX))
                {
                    case 1: iTx = iPipeInX; iTy = iPipeInY + 1; break;
                    case 2: iTx = iPipeInX; iTy = iPipeInY - 1; break;
                    case 3: iTx = iPipeInX - 1; iTy = iPipeInY; break;
                    case 4: iTx = iPipeInX + 1; iTy = iPipeInY; break;
                }
                _asTile = m_asTile[iTy, iTx];
            }

            //ºí·°ÀÌ ¾Æ´Ï¶ó °ø¹é ¾¾°¡ ÀÖ´Â ºÎºÐÀÌ¸é °£´Ù
            if (!BM_IsBlockTile(iTy, iTx) && BM_IsCookieTile(iTy, iTx) && IsSpawnTileLine(iTy, iTx) > -1)
            {
                // An empty cell that accepts cookies counts as a source when IsSpawnTileLine gives
                // a non-negative result for it.
                return true;
            }
        }
        // None of the three candidates produced a source.
        return false;
    }

    /// <summary>
    /// Takes a cookie object from the pool, parents it under trCookieRoot and records it in
    /// m_acCookie at [row, col], replacing any reference already stored in that cell.
    /// </summary>
    void BM_CreateCookie(int iIdxy, int iIdxx, BM_eCookieKind cookieKind)
    {
        GameObject tempGameObj = m_opCookie.OPool_NewItem();
        BM_cCookie tempCS = tempGameObj.GetComponent<BM_cCookie>();
        tempGameObj.transform.parent = trCookieRoot;
        tempGameObj.transform.localScale = new Vector3(1, 1, 1);
        // Row grows downward on screen, so y is negated. Row 2, col 3 gives (3 * TILE_SIZE, -2 *
        // TILE_SIZE).
        tempGameObj.transform.localPosition = new Vector3(iIdxx * TILE_SIZE, -iIdxy * TILE_SIZE, 0);
        tempGameObj.tag = "Cookie";//´Ü¼ø y,xÁÂÇ¥ °ü¸®

        // The cookie keeps its own row and column. BM_CoStartInGameEf later reads them to position
        // effects on it.
        m_acCookie[iIdxy, iIdxx] = tempCS;
        m_acCookie[iIdxy, iIdxx].iRow = iIdxy;
        m_acCookie[iIdxy, iIdxx].iCol = iIdxx;

        m_acCookie[iIdxy, iIdxx].bUsingClipImg = false;

        tempCS.eMyKind = cookieKind;
        // The shuffle kind starts equal to the real kind.
        tempCS.eMyShuffleKind = cookieKind;

        m_acCookie[iIdxy, iIdxx].SetSpriteRendererValue();//(28ÀÏ °­È­)
        // The sprite array is indexed by kind minus one, so the first sprite belongs to enum value
        // 1, and a kind of 0 would index -1.
        m_acCookie[iIdxy, iIdxx].sprrdrCookie.sprite = m_asprCookies[(int)cookieKind - 1];//(Ä³¸¯ÅÍ »ý¼º±âÄÉÀÌ½ºÄÚµå - 1)
        m_acCookie[iIdxy, iIdxx].sprrdrCookie.sortingOrder = COOKIE_SORTINGORDER_S;//(Ä³¸¯ÅÍ »ý¼º±âÄÉÀÌ½ºÄÚµå - 1)
        if (tempCS.eMyKind == BM_eCookieKind.eRAINBOW)
        {
            // Effect 63 gets the new cookie with zero offsets and no target, so it is drawn on the
            // cookie's cell. It is not self-destroyed and ends up in goRainbowEf.
            StartCoroutine(BM_CoStartInGameEf(63, m_acCookie[iIdxy, iIdxx], -1, -1, 0, 0, 0, 0));
        }
    }

    /// <summary>
    /// ¹«²¯¹«²¯ »ý±â´Â ÀÌÆåÆ® ½ÇÇà ÄÚ·çƾ
    /// ±×·³ ½ÃÀÛ»ç ¾à°£ Âø¼öµÊ . ¾Ë¾Æ¼­
    /// cOwner, cTargetÀÌ °°°Å³ª ÆĶó¸ÞÅÍ°¡ À߸øµÇ¸é Àú ¾à°£¾¿ Âé¿¬
    /// iCol / iRow / iDrawX / iDrawY / fWaitTime / fDurTime
    /// </summary>
    public IEnumerator BM_CoStartInGameEf(int iEffIdx, BM_cCookie cSelCookie, int nTarIdx2, int nTarIdx1, int iDrawX, int iDrawY, float fWaitTime, float fDurTime, int iTempValue = 0, float _delaytime = 0)
    {
        // Spawns effect iEffIdx and positions, layers and sorts it. It gives most effects a
        // lifetime and runs per-effect follow-up logic such as tweens, item resolution and storing
        // the object on its owner. nTarIdx2 and nTarIdx1 are the target row and column, and -1
        // means no target.
        //¹ß·Î½ôµÊ ¼öÁ¤
        if (fWaitTime > 0)
        {
            // A positive wait is shortened by 0.01 s. For example, 0.3 becomes 0.29, and 0.005
            // becomes negative so no wait happens.
            fWaitTime -= 0.01f;
        }

        Vector3 v3Scale = new Vector3();
        // Default lifetime and sorting base. Effects that match no case below keep 0.5 s and a
        // base order of 0.
        float fDuration = 0.5f;
        int iSortingOrder = 0;

        //½ÃÀÛ½Ã°£ >0ÀÌ¸é À¯Áö
        if (fWaitTime > 0)
            yield return new WaitForSeconds(fWaitTime);

        //object nullÀÌ¸é -1 -1(³Ö¾îÁÖ°í ÇϹǷΠsrc.row, ¼Ò½º¿øº» ÀÎÁö »ç¿ëÄÉ
        //objectÀÌ ÀÖÀ¸¸é ±× °¡·Î¼¼·Î ÀÚ¸®¿¡ ³Ö´Â °Í °°³×
        int nSelIdx1, nSelIdx2;
        // With no cookie, the -1 indices force the explicit iDrawX/iDrawY position below.
        if (cSelCookie == null)
        {
            nSelIdx1 = -1;
            nSelIdx2 = -1;
        }
        else
        {
            nSelIdx1 = cSelCookie.iCol;
            nSelIdx2 = cSelCookie.iRow;
        }

        float fX;
        float fY;

        // The cookie's cell is used only when both offsets are zero. Otherwise iDrawX/iDrawY are
        // used directly as local coordinates, so a null cookie with zero offsets draws at the
        // origin.
        if (iDrawX == 0 && iDrawY == 0 && nSelIdx2 != -1 && nSelIdx1 != -1)
        {

            if (cSelCookie == null)//!cSelCookie°¡ Ä«¿îÆ®°¡ 0¹Ì¸¸ÀÎ»óÅ° << null
            {
                yield break;
            }

            fX = cSelCookie.iCol * TILE_SIZE;
            fY = -cSelCookie.iRow * TILE_SIZE;
        }
        else
        {
            fX = iDrawX;
            fY = iDrawY;
        }

        // Effect 11 ignores the position computed above and starts at the rainbow center that
        // effect 12 stored under the same iTempValue. Effect 12 must therefore have run first.
        if (iEffIdx == 11)//ÄíŰÁ¤·Ä ¹æÇ⼺ ÆøÆÈ
        {
            fX = m_agoRainbowCenter[iTempValue].transform.localPosition.x;
            fY = m_agoRainbowCenter[iTempValue].transform.localPosition.y;
        }

        //¾Æ¹«°Íµµ ´ãÁö ¾ÊÀº°Í
        if (m_agoIngameEffect == null || m_agoIngameEffect[iEffIdx] == null)
            yield break;

        //ÀÌÆåÆ® ´ãÀ» °ÔÀÓ¿ÀºêÁ§Æ® »ý¼º
        GameObject tempGo;
        // Effect 18 comes from its own pool. All other effects are instantiated from
        // m_agoIngameEffect, so iEffIdx must be a valid index into that array.
        if (iEffIdx == 91 || iEffIdx == 92)
        {
            //»óÀÚ Ãâ·Â
            if (m_agoIngameEffect[iEffIdx] == null)
                yield break;

            tempGo = Instantiate(m_agoIngameEffect[iEffIdx]);
        }
        else if (iEffIdx == 18) tempGo = m_opIngame18Ef.OPool_NewItem();
        else
        {
            if (m_agoIngameEffect[iEffIdx] == null)
                yield break;

            tempGo = Instantiate(m_agoIngameEffect[iEffIdx]);
        }


        //ÀÌÆåÆ®¿¡ µû¸¥ ·¹À̾î¼³Á¤ ¼öÁ¤ RenderæüºÐ¸®
        //ui-> ÀÎÆ®¶ó SpriteRender + Render
        switch (iEffIdx)
        {
            case 18:
                // Effect 18 goes under the character camera on layer 13. It is pooled and is
                // therefore excluded from the self-destroy step further down.
                tempGo.transform.parent = trCharCam;//25ÀÏ
                tempGo.layer = 13; //ÁöÆÛÀ̾î
                break;
            // Effect 20 keeps the prefab's own layer and gets no parent here.
            case 20:
                break;
            case 56:
            case 57:
            case 58:
            case 59:
            case 60:
            case 61:
                // Effects 56-61 become UI children on layer 5 with sorting order 220. This
                // requires a SpriteRenderer on the root and on its first child.
                tempGo.transform.parent = MonoSingleton<BM_cUI_Ingame>.Instance.trIngameEvent;
                tempGo.layer = 5; //ui ÀÌÆåÆ® ¿ë ·¹ÀÌ¾î
                iSortingOrder = 220;
                tempGo.GetComponent<SpriteRenderer>().sortingOrder = iSortingOrder;                             //SpriteRenderer·¹ÀÌ¾î
                tempGo.transform.GetChild(0).gameObject.layer = tempGo.layer;                                   //Render·¹ÀÌ¾î
                tempGo.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = iSortingOrder;       //»ó¼ÓµÈSpriteRenderer·¹ÀÌ¾î
                break;
            case 111:
                // Effect 111 gets its lifetime here, as fDurTime plus _delaytime, because the
                // generic self-destroy step skips it.
                tempGo.AddComponent<BM_cSelfDestroy>().BM_SelfDestroy(fDurTime + _delaytime);
                break;
            default:
                // These indices draw in the UI event layer, and every other effect sits with the
                // cookies on layer 10.
                if (iEffIdx == 69 || iEffIdx == 70 || iEffIdx == 93 || iEffIdx == 8 || iEffIdx == 112 || iEffIdx == 75)
                {
                    //³×¸ðÇö 54ÀÏ®
                    tempGo.transform.parent = MonoSingleton<BM_cUI_Ingame>.Instance.trIngameEvent;
                    tempGo.layer = 5;
                }
                else
                {
                    tempGo.layer = 10;
                    tempGo.transform.parent = trCookieRoot;
                }
                break;
        }

        BM_cAppController.SetLayerRecursive(tempGo, tempGo.layer);

        // Effect 92 is raised 55 units above the requested point.
        if (iEffIdx == 92)
            tempGo.transform.localPosition = new Vector3(fX, fY + 55, 0f);
        else
            tempGo.transform.localPosition = new Vector3(fX, fY, 0f);

        //ÆÄƼŬ ·çÆ® ¿ÀºêÁ§Æ®
        if (tempGo.GetComponent<ParticleSystem>() != null)
        {
            // These cases apply only when the root has a ParticleSystem. Indices 35-41 sort at
            // -7500, 42-51 at -2499 and the UI-style effects at 21. The listed item effects keep
            // the prefab's order, and the rest get -1. Only the first three groups also update
            // iSortingOrder, which the child loop below builds on.
            switch (iEffIdx)
            {
                case 35://ºí·Ï ÆÄ±«(ºí·° ÆÄ±«½Ã ¿¬´«¿¬
                case 36://ºí·Ï ÆÄ±«
                case 37://ºí·Ï ÆÄ±«
                case 38://ºí·Ï ÆÄ±«
                case 39://ºí·Ï ÆÄ±«
                case 40://ºí·Ï ÆÄ±«
                case 41://ºí·Ï ÆÄ±«
                    iSortingOrder = -7500;
                    tempGo.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = iSortingOrder;
                    break;
                case 42://ÄíŰ ÆÄ±«
                case 43://ºí·Ï ÆÄ±«
                case 44://ºí·Ï ÆÄ±«
                case 45://ºí·Ï ÆÄ±«
                case 46://ºí·Ï ÆÄ±«
                case 47://ºí·Ï ÆÄ±«
                case 48://ºí·Ï ÆÄ±«
                case 49://ºí·Ï ÆÄ±«
                case 50://ºí·Ï ÆÄ±«
                case 51://ºí·Ï ÆÄ±«
                    iSortingOrder = -2499;
                    tempGo.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = iSortingOrder;
                    break;
                case 8://°­È­ 13ÀÏ
                case 69:
                case 70:
                case 93:
                case 75:
                case 20:
                    iSortingOrder = 21;
                    tempGo.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = iSortingOrder;
                    break;
                case 91:
                case 92:
                case 111:
                case 112:
                case 18:
                    break;
                default:
                    tempGo.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = -1;
                    break;
            }
        }

        //sortingOrder : À̹ÌÁö¿¡ ¼³Á¤µÈ Order in Layer »ó´ëÀûÀ¸·Î Ãâ·Â. ¿À¸§Â÷¼ø
        switch (iEffIdx)
        {
            case 56:
            case 57:
            case 58:
            case 59:
            case 60:
            case 61:
                // Children of effects 56-61 are placed under the root: with a base of 220,
                // children get 219, 218, and so on.
                for (int i = 0; i < tempGo.transform.childCount; ++i)
                    tempGo.transform.GetChild(i).gameObject.GetComponent<Renderer>().sortingOrder = iSortingOrder - (1 + i);
                break;

            default:
                // Children are stacked above the base: with a base of -2499 and three children,
                // they get -2498, -2497 and -2496. An effect in the default root case keeps a base
                // of 0, so its children get 1, 2, 3. Every child needs a Renderer.
                if (iEffIdx != 91 && iEffIdx != 92 && iEffIdx != 111 && iEffIdx != 112)
                {
                    for (int i = 0; i < tempGo.transform.childCount; ++i)
                        tempGo.transform.GetChild(i).gameObject.GetComponent<Renderer>().sortingOrder = iSortingOrder + 1 + i;
                }
                break;
        }

        //ÀÇµµÀûÀ¸·Î ±æ°Ô ³ªÅ¸³»´Â ÀÌÆåÆ® »ç·Ê ´ÃÀ½
        if (fDurTime > 0)
            fDuration = fDurTime;
        else
        {
            // A positive fDurTime always wins. Otherwise directional effects last 0.5 s, effect 11
            // lasts 1 s and effects 13 and 73 last 15 s. Effect 111 keeps the 0.5 s default, and
            // any other effect uses its root ParticleSystem duration, or 0.5 s if it has none.
            switch (iEffIdx)
            {
                case 23://12¿ùÀÏ
                case 25://Æù-·Î°Å-±¸¸§-ÀÌÆåÆ®
                case 27://ÇÔ¾ÈÀÇÀÚ
                case 29://¸«»ì´Ù ·Î¹öÃ÷ ÀÌÆåÆ®
                case 31://ÆÃÅ°¸³»
                case 33:
                case 21:
                case 2:
                    //60À̱æ´ë ÀÌÆåÆ®
                    fDuration = 0.5f;
                    break;
                case 11:
                    //ÄíŰÁ¤·Ä ¹æÇâ¼º ÆøÆÈ 
                    fDuration = 1.0f;
                    break;
                case 13:    //Æú¸®¸ÅÅÍ ¹«ÇѰæ·Î
                case 73:
                    fDuration = 15.0f;
                    break;
                case 111:
                    break;
                default:
                    if (tempGo.GetComponent<ParticleSystem>() != null)
                        fDuration = tempGo.GetComponent<ParticleSystem>().duration;
                    break;
            }
        }

        // Effects listed here are not given a timed destroy. Several are kept in fields or lists
        // below (42-51, 63, 18, 19, 86, 93), and 111 already has its own timer.
        switch (iEffIdx)
        {
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 47:
            case 48:
            case 49:
            case 50:
            case 51:
            case 63:
                break;

            case 8:

                break;

            case 18:
            case 19:
            case 20:
                break;
            case 93:
            case 86:
                break;
            case 111:
                break;
            default:
                tempGo.AddComponent<BM_cSelfDestroy>().BM_SelfDestroy(fDuration);
                break;
        }

        switch (iEffIdx)
        {
            case 42://ÄíŰ ÆÄ±«
            case 43://ºí·Ï ÆÄ±«
            case 44://ºí·Ï ÆÄ±«
            case 45://ºí·Ï ÆÄ±«
            case 46://ºí·Ï ÆÄ±«
            case 47://ºí·Ï ÆÄ±«
            case 48://ºí·Ï ÆÄ±«
            case 49://ºí·Ï ÆÄ±«
            case 50://ºí·Ï ÆÄ±«
            case 51://ºí·Ï ÆÄ±«
                // Block and cookie break effects are collected in m_lIngameObj rather than
                // expiring on a timer.
                m_lIngameObj.Add(tempGo);
                break;
            case 75:
                break;
            case 56:
            case 57:
            case 58:
            case 59:
            case 60:
            case 61:
                // When the target column is m_iStartTile1 + 8, the effect is shifted 20 units left
                // and mirrored around Y. For example, with m_iStartTile1 = 0 this happens at
                // column 8.
                if (nTarIdx1 + 1 == m_iStartTile1 + 9)
                {
                    tempGo.transform.localPosition = new Vector3(fX - 20, fY);
                    tempGo.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                }
                break;
            case 63:
                // This needs a non-null cookie.
                cSelCookie.goRainbowEf = tempGo;
                break;
            case 64:
                break;
            case 65:
                break;
            case 66:
                break;
            case 67:
                break;
            case 68:
                break;
            case 69:
                break;
            case 70:
                break;
            case 71:
                break;
            case 72:
                break;
            case 73:
                break;
            case 11:

                //ÄíŰ Á¤·Ä The bomb¿¡ Àû¿ëÇÑ ÄÚµå
                if (nTarIdx2 != -1 && nTarIdx1 != -1)
                {
                    // The beam runs from the rainbow center to the target cookie. If the target
                    // cell is empty the coroutine ends here, and the effect still expires on its
                    // 1-second timer.
                    BM_cCookie cTarCookie = m_acCookie[nTarIdx2, nTarIdx1];//ÆøÈ÷´Â ÄíŰ>>Å¸°ÙÄíŰÀúÀå >> ÄíŰ After ÀÌ¹Ì ¹«¾ùÀ̱⿡

                    if (cTarCookie == null)
                    {
                        yield break;
                    }

                    //¸ÕÀú 0.1ÃÊ µ¿¾È À̵¿ÇÏ¸é¼­ scale°ªÀÌ ÀÌÆåÆ®¹æÇ⶧¹®¿¡ ¿ï·¶Áö°í, ¿ì¿ï·¶Áö´Ù º¸´Ï º¯µ¿ÀΞ,Ã·ÀûÀÎ ¸ð¾ç
                    float fDistance = Vector3.Distance(m_agoRainbowCenter[iTempValue].transform.localPosition, cTarCookie.trCookie.localPosition);

                    v3Scale = tempGo.transform.localScale;
                    // The beam grows along its Y scale from 0 to the center-to-target distance
                    // over 0.15 s.
                    TweenScale cTWScale = tempGo.AddComponent<TweenScale>();

                    cTWScale.from = new Vector3(v3Scale.x, 0, v3Scale.z);
                    cTWScale.to = new Vector3(v3Scale.x, fDistance, v3Scale.z);//¿©±âº¸¾Ò´ø ¿©±âº¸¿©¾ß
                    cTWScale.duration = 0.15f;
                    cTWScale.PlayForward();

                    float fMoveX = cTarCookie.trCookie.localPosition.x - m_agoRainbowCenter[iTempValue].transform.localPosition.x;
                    float fMoveY = cTarCookie.trCookie.localPosition.y - m_agoRainbowCenter[iTempValue].transform.localPosition.y;

                    // The arguments are (x, y), so the angle is measured from the +Y axis. A
                    // target straight up gives 0° and a Z rotation of -90. A target straight right
                    // gives 90° and a Z rotation of 0, applied after the Y flip.
                    float fRadian = Mathf.Atan2(fMoveX, fMoveY);
                    float fAngle = fRadian * 180 / Mathf.PI;	// ¶óµð¾ÈÀ» °¢µµ¸·Î º¯È¯

                    //¿ì¼Ó¼±¼ö¹æÇâ x,y ¸¹ÀÌÆç°»?
                    tempGo.transform.Rotate(0, -180f, -90f + fAngle); //ÀÌÆåÆ®°¡ º¸¿©Áö´Â ¹æÇâ, ÄíŰ ¾âÈûÂ÷ÀÌ
                }
                break;

            case 12:
                // Stores the center that later effect 11 calls with the same iTempValue read.
                m_agoRainbowCenter[iTempValue] = tempGo;
                break;
            case 13://ÄíŰ 73À¸·Î »ç¿ë Ãßõ
                // Needs a non-null cookie, starts its scale oscillation and keeps the effect in
                // goRainbowHit. Its lifetime is 15 s unless fDurTime overrides it.
                cSelCookie.BM_OcilScale(true);
                cSelCookie.goRainbowHit = tempGo;
                break;
            case 18://Á»Ç¥ÀÇÆøÅº ¿ÊÀÔÀº ÀÌÆåÆ®·Î ½ÃÀÛ
                cSelCookie.go18Ef = tempGo;
                break;
            case 19://¿¬¸ú ÈֵѷÁÁö´Â ÀÌÆåÆ®
                // Here nTarIdx2 is a mirror list index, not a row. The entry is read, given the
                // effect and stored back, then sound 8 plays.
                BM_cGameController._sMirrorInfo sMirror = m_lMirrorInfo[nTarIdx2];
                sMirror.goMirrorActiveEf = tempGo;
                m_lMirrorInfo[nTarIdx2] = sMirror;
                MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(8, 0.0f, false);
                break;
            default:
                break;

            case 91://¾ÆÀÌÅÛ 1¹ø(ÀÌÆåÆ® ÀÌ¹ÌÁö Prefab ÆÄÀÏ »Ì¾ÆÁÖ½Ã°í nullüũÇÏ°í)
                // Waits out the effect, then reads the cookie at the target again, because the
                // board may have changed during the wait.
                yield return new WaitForSeconds(fDuration); //ÀÌÆåÆ® ´è±â ½Ã°£ ÈÄ (ÀÌÆåÆ® ÂüÁ¶ÆÄÀÏ > GOBJ ÀÌÆåÆ® :33:)
                cSelCookie = m_acCookie[nTarIdx2, nTarIdx1];
                // An explodable cookie is scored and exploded. Otherwise the block in that cell is
                // removed with mode 2.
                if (AbleCookieExplode(cSelCookie))
                {
                    BM_SetGameScoreValue(cSelCookie, m_iAutoMatchingCnt, BM_GetScoreBonusSCookieTpye(2));//·£´ý ½ºÆäÃ¤¿öÁÖ°í ºê·¹ÀÌÅ© µé¾î°¥°ÍÀÓ
                    StartCoroutine(cSelCookie.ShowtimeCookie(0, 0f));
                }
                else
                {
                    StartCoroutine(ShowtimeRemoveBlock(2, nTarIdx2, nTarIdx1, 0f));
                }

                // Effect 88 is drawn at the target cell's pixel position. Item state 1 and the
                // BM_BtnItem call follow.
                iDrawX = nTarIdx1 * TILE_SIZE;
                iDrawY = -nTarIdx2 * TILE_SIZE;
                //½ÇÁú»ó ¾ÆÀÌÅÛ ½ºÅ³ÀÇ ÀÌÆåÆ® ÆÄÀÏ » ¾Æ´Ï°í ÄÚµå¸¦ ÀÌ¿ëÇÑ Ã³¸®
                StartCoroutine(BM_CoStartInGameEf(88, null, nTarIdx2, nTarIdx1, iDrawX, iDrawY, 0.0f, 0, 0, 0));//88ÀúÀå ±×°Å ó¸®ÇÏ°í Á·Áá..

                //¾ÆÀÌÅÛ ¼±ÅÃ¹øµé ´Ù ¾Ë²¨±î >> ¼±ÅÃÇÏ¸é 93¹øÀÌÆåÆ® »ç¸ÁµÇ¸é¼­ ¾Ë¾Æ¼­ ´Ù ĵ½½
                m_iItemState = 1;       //»ç¿ëµÈ »óÅ
                BM_BtnItem(0, new Vector3(0, 0, 0));
                break;

            case 92://¾ÆÀÌÅÛ 2¹ø

                // After the wait, sound 82 plays and a SCORE_BLOCK effect with a 2-second lifetime
                // starts at the same draw coordinates.
                yield return new WaitForSeconds(fDuration);//ÀÌÆåÆ® ´è±â ½Ã°£ ÈÄ

                MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(82, 0, false);
                StartCoroutine(BM_CoStartInGameEf(SCORE_BLOCK, null, nTarIdx2, nTarIdx1, iDrawX, iDrawY, 0.0f, 2.0f));
                break;

            case 93://¾ÆÀÌÅÛ ¼±ÅÃ ¹«ÇѾްýÀÌÆåÆ®
                // Kept so the selection effect can be found later. It has no timed destroy.
                m_goItemSelEf = tempGo;
                break;
        }

        switch (iEffIdx)
        {
            case 23://12¿ùÀÏ ÄíŰ±×·ÚÀÌÆåÆ®
            case 25://ÆùÀÌÆåÆ® ·ÎÄݰøÀ» ¾öû³­°´Ã¼ ÅëÁ¶¸²//(¾ÖÄÚ)ÀúÀå¾ÊÀ½//BM_COOKIE_EFFECT::BM_COOKIE_DIE_POP_LOCKBOX
            case 27://ÇÔ¾ÈÀÇÀÚÀÌÆåÆ® ³ÐÀ̰ú ±×·±³É°´Ã¼< ÀÌ°ÍÀÌ ¸ØÃãÈľ²·¹ÀÌÅ©(Á¡¼ö)// 93¸¶¿ìºñ //(Á¤´ä) ÀúÀå¾ÊÀ½ 5¸¸ÀÌ»ó¹«°Å¿î±¸¸§¹æÇ⼺±â´ÉÀÌ»ç¶óÁü//BOM_COOKIE_EFFECT::BM_COOKIE_DIE_POP_BEARCLAW
            case 29://±ÛÀÚÀÌÆåÆ®¸íÀÎÇ÷¹ÀÌ¾î
            case 31://¸íÀÎÇ÷¹ÀÌ¾îÆÃÅ°¸³»
            case 33:
            case 21:
            case 2:
                // Directional effects slide from their start to the target cookie's cell over the
                // same duration as their lifetime. Nothing moves when the target is missing.
                if (nTarIdx2 != -1 && nTarIdx1 != -1)
                {
                    BM_cCookie cTarCookie = m_acCookie[nTarIdx2, nTarIdx1];
                    if (cTarCookie != null)
                    {
                        //´Ü¼ø ¹æÇâ¼º ÀÌÆåÆ®
                        TweenPosition cTwPstn = tempGo.AddComponent<TweenPosition>();
                        cTwPstn.from = tempGo.transform.localPosition;
                        cTwPstn.to = new Vector2(cTarCookie.iCol * TILE_SIZE, -cTarCookie.iRow * TILE_SIZE);
                        cTwPstn.duration = fDuration;
                    }
                }
                break;
            case 3:
                // The root ParticleSystem is tinted by the source cookie's colour at roughly half
                // strength. Colours with no case use white.
                if (cSelCookie != null)
                {
                    BM_eCookieColor iCookColor = GetCookieColor(cSelCookie.eMyKind);
                    Color eColor;

                    switch (iCookColor)
                    {
                        case BM_eCookieColor.eCOOKIE_RED:
                            eColor = Color.red * 0.5f;
                            break;
                        case BM_eCookieColor.eCOOKIE_ORANGE:
                            eColor = new Color(0.5f, 0.25f, 0.0f);
                            break;
                        case BM_eCookieColor.eCOOKIE_YELLOW:
                            eColor = Color.yellow * 0.5f;
                            break;
                        case BM_eCookieColor.eCOOKIE_GREEN:
                            eColor = Color.green * 0.5f;
                            break;
                        case BM_eCookieColor.eCOOKIE_BLUE:
                            eColor = Color.blue * 0.5f;
                            break;
                        case BM_eCookieColor.eCOOKIE_DARKBLUE:
                            eColor = new Color(0.35f, 0.0f, 1f);
                            break;
                        case BM_eCookieColor.eCOOKIE_PINK:
                            eColor = new Color(0.5f, 0.0f, 0.5f);
                            break;
                        default:
                            eColor = Color.white;
                            break;
                    }
                    tempGo.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.SetColor("_TintColor", eColor);
                }
                break;

            case 90:
                // The first four children slide 800 units up, right, left and down over 1 s, all
                // starting from the root's origin.
                float FMOVE_LINE_GAP = 800.0f;
                float FROW_COL_SPEED = 1.0f;

                float fTemp1 = -FMOVE_LINE_GAP;
                float fTemp2 = FMOVE_LINE_GAP;


                for (int i = 0; i < tempGo.transform.childCount; ++i)
                {
                    TweenPosition cTWMove = tempGo.transform.GetChild(i).gameObject.AddComponent<TweenPosition>();
                    cTWMove.from = new Vector3(0, 0, 0);
                    switch (i)
                    {
                        case 0:
                            cTWMove.to = new Vector3(0, fTemp2, 0);
                            break;
                        case 1:
                            cTWMove.to = new Vector3(fTemp2, 0, 0);
                            break;
                        case 2:
                            cTWMove.to = new Vector3(fTemp1, 0, 0);
                            break;
                        case 3:
                            cTWMove.to = new Vector3(0, fTemp1, 0);
                            break;
                    }
                    cTWMove.duration = FROW_COL_SPEED;
                    cTWMove.delay = 0;
                    cTWMove.PlayForward();
                }

                // ½ºÅ³ ³¡³ª°í µ¾º¸ÀÌÆ® ½Åµø¼Ò¸® ÀÌÆåÆ® ÀÌÆåÆ®
                BM_CharSkillModifyBlock(-1, nTarIdx1, nTarIdx2);

                break;
            case 86://¾¾¾î¸Ó ±û±Ù°Å¸²>> ´ç±Ù »ç¿ë //  Áö¸éÈ¿°ú,   ³Ë¹é³Ë¹é ±â¸®ÇØÁø´Ù, ¹æÇ⼺ÀÌÆåÆ® ¾Æ´Ô ÀÌ°Ç ±×³É ¾¾¾î¸Ó
                // nTarIdx2 is a mug list index. The entry is read, given the effect and stored
                // back.
                BM_cGameController._sMugInfo sMug = m_lMugInfo[nTarIdx2];
                sMug.goMugEfObj = tempGo;
                m_lMugInfo[nTarIdx2] = sMug;
                break;
            case 111://ÃÕ¿ø¹¦ ÀÌÆåÆ®"99% Á¾·á Âø¼öÃ³·³ ¹ü¿ì±â(Á¡Á¡)"
                // Mode 1 waits half the duration plus the delay, then tilts the children from 0 to
                // 90 degrees. The other mode tilts them back from 90 to 0 first, then waits. Child
                // 0 is never rotated. For example, with fDurTime 1 and delay 0.2, mode 1 finishes
                // at 0.7 + 0.5 = 1.2 s, matching the destroy time set earlier.
                if (iTempValue == 1)
                {
                    yield return new WaitForSeconds(fDurTime * 0.5f + _delaytime);
                    for (int i = 1; i < tempGo.transform.childCount; ++i)
                    {
                        var cTwRot = tempGo.transform.GetChild(i).gameObject.AddComponent<TweenRotation>();
                        cTwRot.ResetToBeginning();
                        cTwRot.mFactor = 0;
                        cTwRot.from = new Vector3(0, 0, 0);
                        cTwRot.to = new Vector3(90, 0, 0);
                        cTwRot.duration = fDurTime * 0.5f;

                        cTwRot.PlayForward();
                    }
                }
                else
                {
                    for (int i = 1; i < tempGo.transform.childCount; ++i)
                    {
                        var cTwRot = tempGo.transform.GetChild(i).gameObject.AddComponent<TweenRotation>();
                        cTwRot.ResetToBeginning();
                        cTwRot.mFactor = 0;
                        cTwRot.from = new Vector3(90, 0, 0);
                        cTwRot.to = new Vector3(0, 0, 0);
                        cTwRot.duration = fDurTime * 0.5f;

                        cTwRot.PlayForward();
                    }
                    yield return new WaitForSeconds(fDurTime * 0.5f + _delaytime);
                }
                break;
            case 112:
                // Flies the effect to the mission slot selected by m_iUIMissionChkCnt.
                StartCoroutine(BM_CoFlyUIObject(tempGo, BM_CANVAS_TYPE.eTYPE_INGAME, UI_MODE.eMODE_NONE, 1, 1, 0.0f,
                MonoSingleton<BM_cUI_Ingame>.Instance.arrv3MissionSlot[m_iUIMissionChkCnt].x, MonoSingleton<BM_cUI_Ingame>.Instance.arrv3MissionSlot[m_iUIMissionChkCnt].y, 0));
                break;
        }
    }

    void BM_RemoveSkillTile(int iTarIdx2, int iTarIdx1)
    {
        // Cells outside the map width or height are ignored with no effect.
        if (iTarIdx1 < 0 || iTarIdx1 >= m_iMapSizeW)
            return;
        else if (iTarIdx2 < 0 || iTarIdx2 >= m_iMapSizeH)
            return;
        else
        {
            // A cookie is killed if present. Otherwise block removal is tried with mode 2, and
            // mode 0 is tried only if that returns false.
            if (m_acCookie[iTarIdx2, iTarIdx1] != null)
            {
                DieCookie(1, m_acCookie[iTarIdx2, iTarIdx1], 1, 1);
            }
            else if (!BM_RemoveTileBlock(2, iTarIdx2, iTarIdx1))
            {
                BM_RemoveTileBlock(0, iTarIdx2, iTarIdx1);
            }
        }
    }
}
