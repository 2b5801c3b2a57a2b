using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BM_cGameController : MonoSingleton<BM_cGameController> {

	BM_eCookieColor GetCookieColor(BM_eCookieKind eKind)
	{
		int iKind = (int)eKind;
		if (iKind < 1 || iKind > 28) {
			return BM_eCookieColor.eCOOKIE_NONE;
		}
		return (BM_eCookieColor)((iKind - 1) % 7 + 1);
	}

	int GetCookieSpecialType(BM_eCookieKind eKind)
	{
		int iKind = (int)eKind;
		if (eKind == BM_eCookieKind.eRAINBOW) {
			return BM_eMatchingItemKind.eRAINBOW;
		}
		if (iKind < 8 || iKind > 28) {
			return BM_eMatchingItemKind.eNONE;
		}
		// 8-14 line X, 15-21 line Y, 22-28 bomb.
		return (iKind - 1) / 7;
	}

	/// <summary>
	/// Every masked cookie of the 5x5 mask centred on (iIdxY, iIdxX) dies, except that codes 6, 5,
	/// 4 and 3 turn the base cookie into a rainbow, its colour's bomb, line X or line Y. A base
	/// that is already special dies with the rest.
	/// </summary>
	void Process_Matching(int iIdxY, int iIdxX, int iMatchCode, bool[,] abMask)
	{
		BM_cCookie cBase = m_acCookie[iIdxY, iIdxX];
		int iColor = (int)GetCookieColor(cBase.eMyKind);
		BM_eCookieKind eNewKind = BM_eCookieKind.eNONE;
		switch (GetCookieSpecialType(cBase.eMyKind) == BM_eMatchingItemKind.eNONE ? iMatchCode : 0) {
		case 6: eNewKind = BM_eCookieKind.eRAINBOW; break;
		case 5: eNewKind = (BM_eCookieKind)(iColor + 21); break;
		case 4: eNewKind = (BM_eCookieKind)(iColor + 7); break;
		case 3: eNewKind = (BM_eCookieKind)(iColor + 14); break;
		}

		for (int row = 0; row < 5; row++) {
			for (int col = 0; col < 5; col++) {
				if (abMask[row, col] != true) {
					continue;
				}
				BM_cCookie cCookie = m_acCookie[iIdxY + row - 2, iIdxX + col - 2];
				if (cCookie == null || (cCookie == cBase && eNewKind != BM_eCookieKind.eNONE)) {
					continue;
				}
				DieCookie(0, cCookie, 1, 1);
			}
		}

		if (eNewKind != BM_eCookieKind.eNONE) {
			cBase.eMyKind = eNewKind;
			cBase.eMyShuffleKind = eNewKind;
			cBase.sprrdrCookie.sprite = m_asprCookies[(int)eNewKind - 1];
		}
	}

	/// <summary>
	/// A special cookie is queued and stays in place (bShowtime) until it explodes. Any other
	/// cookie scores iScoreRate times and goes (see BM_RemoveCookie). A dying cookie is passed over.
	/// </summary>
	public void DieCookie(int iDieType, BM_cCookie cCookie, int iScoreRate, int iEffect)
	{
		if (cCookie.bDying) {
			return;
		}
		if (GetCookieSpecialType(cCookie.eMyKind) != BM_eMatchingItemKind.eNONE &&
			(cCookie.m_iShowListIdx != 0 || CheckDieCookieSpecialMatching(cCookie, true))) {
			cCookie.bShowtime = true;
			return;
		}
		BM_RemoveCookie(cCookie, iScoreRate, iEffect);
	}

	/// <summary>
	/// Scores the cookie, shows its break effect (iEffect 1), records it for the mirrors, starts an
	/// idle slot or an unfired arrow on its tile, then takes it off the board and back to the pool.
	/// </summary>
	void BM_RemoveCookie(BM_cCookie cCookie, int iScoreRate, int iEffect)
	{
		int iRow = cCookie.iRow;
		int iCol = cCookie.iCol;
		cCookie.bDying = true;

		for (int i = 0; i < iScoreRate; i++) {
			BM_SetGameScoreValue(cCookie, m_iAutoMatchingCnt, 0);
		}
		if (iEffect == 1) {
			StartCoroutine(BM_CoStartInGameEf(42, null, -1, -1, iCol * TILE_SIZE, -iRow * TILE_SIZE, 0f, 0f));
		}

		BM_CheckMirrorData(iRow, iCol, cCookie.sprrdrCookie.sprite);

		for (int i = 0; i < m_lSlotMachineInfo.Count; i++) {
			_sSlotMachineInfo sSlot = m_lSlotMachineInfo[i];
			if (sSlot.ix == iCol && sSlot.iy == iRow && sSlot.bComplete == false && sSlot.iSlotMachineAniCnt == -1) {
				sSlot.iSlotMachineAniCnt = 0;
				m_lSlotMachineInfo[i] = sSlot;
			}
		}
		BM_CheckArrow(iRow, iCol);

		if (m_acCookie[iRow, iCol] == cCookie) {
			m_acCookie[iRow, iCol] = null;
		}
		cCookie.BM_OcilScale(false);
		cCookie.gameObject.SetActive(false);
	}

	/// <summary>
	/// Explodes queue entry iIndex: its row (line X), column (line Y), 3x3 (bomb) or every cookie
	/// of the most common colour (rainbow) in the window is hit, then the special itself goes.
	/// </summary>
	void BM_CalExplodeSpecialCookie(int iIndex)
	{
		_sShowtimeExplode sExplode = lShowtimeExplode[iIndex];
		BM_DeleteShowList(sExplode.iShowtimeIndex);

		// Marked dying first, so the hits pass over its own cell.
		BM_cCookie cSpecial = m_acCookie[sExplode.iIdxY, sExplode.iIdxX];
		if (cSpecial != null) {
			cSpecial.bDying = true;
		}

		switch (sExplode.iSCookieType) {
		case BM_eMatchingItemKind.eLINE_X:
			for (int x = m_iStartTile1; x < m_iStartTile1 + 9; x++) {
				BM_RemoveSkillTile(sExplode.iIdxY, x);
			}
			break;
		case BM_eMatchingItemKind.eLINE_Y:
			for (int y = m_iStartTile2; y < m_iStartTile2 + 9; y++) {
				BM_RemoveSkillTile(y, sExplode.iIdxX);
			}
			break;
		case BM_eMatchingItemKind.eBOMB:
			for (int y = sExplode.iIdxY - 1; y <= sExplode.iIdxY + 1; y++) {
				for (int x = sExplode.iIdxX - 1; x <= sExplode.iIdxX + 1; x++) {
					if (BM_CheckScopeUserTouch(y, x) != true) {
						BM_RemoveSkillTile(y, x);
					}
				}
			}
			break;
		case BM_eMatchingItemKind.eRAINBOW:
			{
				BM_eCookieColor eColor = BM_GetMostCookieColor();
				for (int y = m_iStartTile2; y < m_iStartTile2 + 9; y++) {
					for (int x = m_iStartTile1; x < m_iStartTile1 + 9; x++) {
						if (m_acCookie[y, x] != null && GetCookieColor(m_acCookie[y, x].eMyKind) == eColor) {
							BM_RemoveSkillTile(y, x);
						}
					}
				}
			}
			break;
		}

		if (cSpecial != null) {
			BM_RemoveCookie(cSpecial, 1, 1);
		}
	}

	/// <summary>
	/// The colour most cookies in the window have (the lowest on a tie).
	/// </summary>
	BM_eCookieColor BM_GetMostCookieColor()
	{
		int[] aiCount = new int[8];
		for (int y = m_iStartTile2; y < m_iStartTile2 + 9; y++) {
			for (int x = m_iStartTile1; x < m_iStartTile1 + 9; x++) {
				if (m_acCookie[y, x] != null) {
					aiCount[(int)GetCookieColor(m_acCookie[y, x].eMyKind)]++;
				}
			}
		}
		int iBest = 1;
		for (int i = 2; i < 8; i++) {
			if (aiCount[i] > aiCount[iBest]) {
				iBest = i;
			}
		}
		return (BM_eCookieColor)iBest;
	}

	/// <summary>
	/// A live cookie, not dying, with no layer 3 block over it.
	/// </summary>
	bool AbleCookieExplode(BM_cCookie cCookie)
	{
		return cCookie != null && cCookie.bDying != true && BM_IsLayer3Block(cCookie.iRow, cCookie.iCol) != true;
	}

	IEnumerator ShowtimeRemoveBlock(int iMode, int iTileY, int iTileX, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		BM_RemoveTileBlock(iMode, iTileY, iTileX);
	}

	/// <summary>
	/// Takes one hit off a block of the tile and returns true when it did. Mode 0 and 4 (an arrow
	/// passing; true stops it): the layer 2 breakable block. Mode 2: the layer 3 block's 24 part
	/// (iOpt 1), its 25 part (iOpt 2) or either (iOpt 0). Mode 3: the layer 3 block, either part.
	/// </summary>
	public bool BM_RemoveTileBlock(int iMode, int iTileY, int iTileX, int iOpt = 0)
	{
		switch (iMode) {
		case 0:
		case 4:
			if (m_asTile[iTileY, iTileX].i4B_123 < 1 || m_asTile[iTileY, iTileX].i4B_123 > 10) {
				return false;
			}
			m_asTile[iTileY, iTileX].i4B_123 -= 1;
			BM_ShowPiece(iTileY, iTileX, 2);
			return true;
		case 2:
		case 3:
			{
				int iValue = m_asTile[iTileY, iTileX].i6B_123;
				int i45 = m_asTile[iTileY, iTileX].i6B_45;
				bool b24 = iValue == 24 || (iValue == 26 && i45 % 10 == 0);
				bool b25 = iValue == 25 || (iValue == 26 && i45 / 10 == 0);
				if (iMode == 3) {
					iOpt = 0;
				}

				if (b24 && iOpt != 2) {
					if (iValue == 26) {
						i45 += 1;
					}
					else {
						iValue = 0;
					}
				}
				else if (b25 && iOpt != 1) {
					if (iValue == 26) {
						i45 += 10;
					}
					else {
						iValue = 0;
					}
				}
				else {
					return false;
				}
				// A 26 that has lost both parts is gone.
				if (i45 == 11) {
					iValue = 0;
					i45 = 0;
				}
				m_asTile[iTileY, iTileX].i6B_123 = iValue;
				m_asTile[iTileY, iTileX].i6B_45 = i45;
				BM_ShowPiece(iTileY, iTileX, 3);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An unfired, uncharged arrow on the tile starts charging; true when one did.
	/// </summary>
	bool BM_CheckArrow(int iTileY, int iTileX)
	{
		for (int i = 0; i < m_lArrowInfo.Count; i++) {
			_sArrowInfo sArrow = m_lArrowInfo[i];
			if (sArrow.ix == iTileX && sArrow.iy == iTileY && sArrow.bStart == false && sArrow.iArrowActiveCnt == 0) {
				sArrow.iArrowActiveCnt = 1;
				m_lArrowInfo[i] = sArrow;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Hits every window cell of row iTarIdx2 and column iTarIdx1; for an item (iChar -1) the item
	/// then ends.
	/// </summary>
	void BM_CharSkillModifyBlock(int iChar, int iTarIdx1, int iTarIdx2)
	{
		for (int x = m_iStartTile1; x < m_iStartTile1 + 9; x++) {
			BM_RemoveSkillTile(iTarIdx2, x);
		}
		for (int y = m_iStartTile2; y < m_iStartTile2 + 9; y++) {
			if (y != iTarIdx2) {
				BM_RemoveSkillTile(y, iTarIdx1);
			}
		}
		if (iChar == -1) {
			BM_ItemShowEfDestoryFnCombine();
		}
	}

	/// <summary>
	/// Ends the item: its selection effect, the black background and the item text go.
	/// </summary>
	void BM_ItemShowEfDestoryFnCombine()
	{
		if (m_goItemSelEf != null) {
			Destroy(m_goItemSelEf);
		}
		m_goBgBlack.SetActive(false);
		m_goItemUseText.SetActive(false);
		m_iItemState = 0;
	}

	void Init_CookieHint()
	{
		for (int row = 0; row < 5; row++) {
			for (int col = 0; col < 5; col++) {
				m_sCookieHint.abCookieHint[row, col] = false;
			}
		}
		for (int i = 0; i < m_lHintCookie.Count; i++) {
			m_lHintCookie[i].BM_OcilScale(false);
		}
		m_lHintCookie.Clear();
		iCheckHintCnt = 0;
	}

	void BM_SetShowtime(int iType, bool bStart)
	{
		bShowtimePlay = bStart;
		iShowtimeType = bStart ? iType : 0;
	}

	void BM_SetPlayScore(int iScore)
	{
		m_iScore += iScore;
		MonoSingleton<BM_cUI_Ingame>.Instance.BM_SetLbScore(m_iScore);
	}

	void BM_SetGameScoreValue(BM_cCookie cCookie, int iAutoMatchingCnt, int iBonus)
	{
		BM_SetPlayScore(60 * (iAutoMatchingCnt + 1) + iBonus);
	}

	int BM_GetScoreBonusSCookieTpye(int iType)
	{
		return 100 * iType;
	}

	/// <summary>
	/// Waits fDelay, moves goObj to (fTarX, fTarY) over fTime, then for mode 9 / 10 hits the 24 /
	/// 25 part of the layer 3 block on tile iKey (row iKey / 100, column iKey % 100), and destroys
	/// goObj.
	/// </summary>
	public IEnumerator BM_CoFlyUIObject(GameObject goObj, int iMode, int iKey, int iValue1, int iValue2, float fTime, float fTarX, float fTarY, float fDelay)
	{
		if (fDelay > 0f) {
			yield return new WaitForSeconds(fDelay);
		}

		Vector3 v3From = goObj.transform.localPosition;
		float fCount = 0f;
		while (fCount < fTime) {
			fCount += Time.deltaTime;
			float fRate = fCount / fTime;
			goObj.transform.localPosition = new Vector3(Mathf.Lerp(v3From.x, fTarX, fRate), Mathf.Lerp(v3From.y, fTarY, fRate), v3From.z);
			yield return null;
		}
		goObj.transform.localPosition = new Vector3(fTarX, fTarY, v3From.z);

		if (iMode == 9) {
			BM_RemoveTileBlock(2, iKey / 100, iKey % 100, 1);
		}
		else if (iMode == 10) {
			BM_RemoveTileBlock(2, iKey / 100, iKey % 100, 2);
		}
		Destroy(goObj);
	}

	/// <summary>
	/// The board root's x (4) or y (5) offset from trIngameEvent.
	/// </summary>
	float AdjustCookieCharUIPosGap(int iAxis)
	{
		Transform trEvent = MonoSingleton<BM_cUI_Ingame>.Instance.trIngameEvent;
		if (iAxis == 4) {
			return trBoardRoot.position.x - trEvent.position.x;
		}
		return trBoardRoot.position.y - trEvent.position.y;
	}

	float BM_PosCookie2Char(int iAxis, int iIdx, float fGap)
	{
		if (iAxis == 0) {
			return iIdx * TILE_SIZE + fGap;
		}
		return -iIdx * TILE_SIZE + fGap;
	}

	/// <summary>
	/// A copy of the sprite flies from the selected tile to the mirror over fTime, then goes.
	/// </summary>
	void BM_StartMirrorShow(int iType, int iSelY, int iSelX, int iMirrorY, int iMirrorX, Sprite sprImg, float fTime)
	{
		GameObject goImg = new GameObject("MirrorShow");
		goImg.transform.parent = trCookieRoot;
		goImg.transform.localPosition = new Vector3(iSelX * TILE_SIZE, -iSelY * TILE_SIZE, 0f);
		goImg.AddComponent<SpriteRenderer>().sprite = sprImg;
		StartCoroutine(BM_CoFlyUIObject(goImg, 0, 0, 0, 0, fTime, iMirrorX * TILE_SIZE, -iMirrorY * TILE_SIZE, 0f));
	}

	/// <summary>
	/// For each root due to be processed, fills its pieces from the first one along every
	/// connection BM_CheckPuzDir allows, counts them in iPRManagerInMilk, and marks the root
	/// complete when all its pieces are filled.
	/// </summary>
	void BM_Process_Milk()
	{
		for (int i = 0; i < m_PuzzleRootManager.Length; i++) {
			if (m_PuzzleRootManager[i].iPRManagerProcCnt <= 0) {
				continue;
			}
			int iRoot = i + 1;

			int iPieceCnt = 0;
			for (int y = 0; y < m_iMapSizeH; y++) {
				for (int x = 0; x < m_iMapSizeW; x++) {
					for (int iLayer = 2; iLayer <= 3; iLayer++) {
						if (BM_GetMilkShape(y, x, iLayer, iRoot) > 0) {
							iPieceCnt++;
						}
					}
				}
			}

			// The filled pieces [row, col, layer], and the queue of pieces to flow on from:
			// row, col, layer and the direction the milk entered it in.
			bool[,,] abFill = new bool[m_iMapSizeH, m_iMapSizeW, 4];
			Queue<int[]> qPiece = new Queue<int[]>();
			int iFillCnt = 0;

			int iStartY = m_PuzzleRootManager[i].iPRManagerStartY;
			int iStartX = m_PuzzleRootManager[i].iPRManagerStartX;
			int iStartLayer = (BM_GetMilkShape(iStartY, iStartX, 2, iRoot) > 0) ? 2 : 3;
			if (BM_GetMilkShape(iStartY, iStartX, iStartLayer, iRoot) > 0) {
				abFill[iStartY, iStartX, iStartLayer] = true;
				iFillCnt++;
				qPiece.Enqueue(new int[] { iStartY, iStartX, iStartLayer, m_PuzzleRootManager[i].iPRManagerStartDir });
			}

			while (qPiece.Count > 0) {
				int[] aiPiece = qPiece.Dequeue();
				int iBaseShape = BM_GetMilkShape(aiPiece[0], aiPiece[1], aiPiece[2], iRoot);
				for (int iDir = 1; iDir <= 4; iDir++) {
					int iY = aiPiece[0], iX = aiPiece[1];
					BM_StepDir(iDir, ref iY, ref iX);
					if (BM_IsOnMap(iY, iX) != true) {
						continue;
					}
					for (int iLayer = 2; iLayer <= 3; iLayer++) {
						int iShape = BM_GetMilkShape(iY, iX, iLayer, iRoot);
						if (iShape > 0 && abFill[iY, iX, iLayer] != true && BM_CheckPuzDir(iShape, iDir, aiPiece[3], iBaseShape)) {
							abFill[iY, iX, iLayer] = true;
							iFillCnt++;
							qPiece.Enqueue(new int[] { iY, iX, iLayer, iDir });
						}
					}
				}
			}

			m_PuzzleRootManager[i].iPRManagerInMilk = iFillCnt;
			m_PuzzleRootManager[i].bPRManagerComplete = (iFillCnt == iPieceCnt);
			m_PuzzleRootManager[i].iPRManagerProcCnt = 0;
		}
	}

	/// <summary>
	/// The shape (piece value - 200) of the tile's layer 2 or 3 pipe piece when it belongs to root
	/// iRoot, else 0.
	/// </summary>
	int BM_GetMilkShape(int iTileY, int iTileX, int iLayer, int iRoot)
	{
		if (iLayer == 2) {
			if (m_asTile[iTileY, iTileX].i4B_123 >= 201 && m_asTile[iTileY, iTileX].i4B_123 <= 212 && m_asTile[iTileY, iTileX].iD4_12 == iRoot) {
				return m_asTile[iTileY, iTileX].i4B_123 - 200;
			}
		}
		else if (m_asTile[iTileY, iTileX].i6B_123 >= 201 && m_asTile[iTileY, iTileX].i6B_123 <= 211 && m_asTile[iTileY, iTileX].iD5_12 == iRoot) {
			return m_asTile[iTileY, iTileX].i6B_123 - 200;
		}
		return 0;
	}

	/// <summary>
	/// While touch is allowed, counts idle frames; at 300 one swap of neighbours that makes a match
	/// is shown by its cookies' scaling.
	/// </summary>
	void Process_CheckCookieHint()
	{
		if (BM_CheckDontTouch()) {
			return;
		}
		iCheckHintCnt++;
		if (iCheckHintCnt != 300) {
			return;
		}
		for (int y = m_iStartTile2; y < m_iStartTile2 + 9; y++) {
			for (int x = m_iStartTile1; x < m_iStartTile1 + 9; x++) {
				if (BM_CheckHintSwap(y, x, y, x + 1) || BM_CheckHintSwap(y, x, y + 1, x)) {
					return;
				}
			}
		}
	}

	/// <summary>
	/// Tries the swap of two settled cookies and undoes it; when it makes a match, the hint mask is
	/// saved and the matching cookies start scaling.
	/// </summary>
	bool BM_CheckHintSwap(int iTileY, int iTileX, int iToY, int iToX)
	{
		if (BM_CheckScopeUserTouch(iToY, iToX) || BM_IsSettledCookie(iTileY, iTileX) != true || BM_IsSettledCookie(iToY, iToX) != true) {
			return false;
		}

		BM_SwapCookie(iTileY, iTileX, iToY, iToX);
		int iBaseY = -1, iBaseX = -1;
		if (Check_CookieMathching(iToY, iToX, 0) > 0) {
			iBaseY = iToY;
			iBaseX = iToX;
		}
		else if (Check_CookieMathching(iTileY, iTileX, 0) > 0) {
			iBaseY = iTileY;
			iBaseX = iTileX;
		}
		if (iBaseY >= 0) {
			for (int row = 0; row < 5; row++) {
				for (int col = 0; col < 5; col++) {
					if (m_sCookieHint.abCookieHint[row, col]) {
						m_lHintCookie.Add(m_acCookie[iBaseY + row - 2, iBaseX + col - 2]);
					}
				}
			}
		}
		BM_SwapCookie(iTileY, iTileX, iToY, iToX);

		for (int i = 0; i < m_lHintCookie.Count; i++) {
			m_lHintCookie[i].BM_OcilScale(true);
		}
		return iBaseY >= 0;
	}

	/// <summary>
	/// After the game ends, each special cookie left in the window is queued to explode.
	/// </summary>
	void BM_ProcessGameEndRemoveSpecialCookie()
	{
		for (int y = m_iStartTile2; y < m_iStartTile2 + 9; y++) {
			for (int x = m_iStartTile1; x < m_iStartTile1 + 9; x++) {
				BM_cCookie cCookie = m_acCookie[y, x];
				if (cCookie != null && GetCookieSpecialType(cCookie.eMyKind) != BM_eMatchingItemKind.eNONE && CheckDieCookieSpecialMatching(cCookie, true)) {
					cCookie.bShowtime = true;
				}
			}
		}
	}

	// No rule or data for the boss yet.
	void BM_Process_Boss()
	{
	}

	// No rule or data for the mix duck yet.
	void BM_Process_MixDuck()
	{
	}

	// No rule or data for the boss's auto-move yet.
	void BM_Process_BossAutoMove()
	{
	}

	// No rule or data for the character boss skill yet.
	void BM_ProcessCharBossSkill()
	{
	}

	// No rule or data for showing the tile directions yet.
	void Process_CheckShowTileDir()
	{
	}
}
