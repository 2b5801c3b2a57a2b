/*
 * Handles the player's direct input on the board and the endless per-frame loops of the game
 * controller. Each BM_Co coroutine calls one processing step once per frame until it is stopped.
 * BM_CheckDontTouch and BM_CheckScopeUserTouch decide whether a touch may act. BM_PressBlock turns
 * puzzle pieces on layers 2 and 3 by handing a new value to BM_CoPuzzleMoveAni, which animates the
 * turn and only afterwards writes that value into the tile. Item buttons move m_iItemState from 0
 * to 1 when an item is picked and to 2 once a tile is chosen, and state 2 then blocks touch;
 * BM_CheckPuzDir tests whether two piece shapes join in a direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BM_cGameController : MonoSingleton<BM_cGameController> {
	/// <summary>
	/// Runs BM_Process_Boss once per frame, forever. Like every loop below, it ends only when the
	/// coroutine is stopped or its MonoBehaviour is disabled or destroyed.
	/// </summary>
	IEnumerator BM_CoProcess_Boss()
	{
		
		while(true)
		{
			
			BM_Process_Boss();
			yield return null;
		}
	}
	
	IEnumerator BM_CoProcess_Milk()
	{
		// The flag is raised once when the loop starts, and nothing in this coroutine clears it
		// again.
		m_bUsingMilk = true;
		while(true)
		{
			
			BM_Process_Milk();
			yield return null;
		}
	}
	
	IEnumerator BM_CoProcess_MixDuck()
	{
		
		while(true)
		{	
			BM_Process_MixDuck();
			yield return null;
		}
	}
	
	IEnumerator BM_CoProcess_BossAutoMove()
	{
		
		while(true)
		{
			BM_Process_BossAutoMove();
			yield return null;
		}
	}
	
	IEnumerator BM_CoProcessCharBossSkill()
	{
		
		while(true)
		{
			BM_ProcessCharBossSkill();
			yield return null;
		}
	}
	IEnumerator BM_CoCheckCookieHint()
	{
		while(true)
		{
			Process_CheckCookieHint();
			yield return null;
		}
	}
	IEnumerator BM_CoCheckShowTileDir()
	{
		while(true)
		{	
			Process_CheckShowTileDir();
			yield return null;
		}		
	}
	IEnumerator BM_CoProcess_ExplodeSpecialCookie()
	{
		while(true)
		{
			BM_Process_ExplodeSpecialCookie();
			yield return null;
		}
	}
	
	IEnumerator BM_CoProcessGameEndRemoveSpecialCookie()
	{
		while(true)
		{
			BM_ProcessGameEndRemoveSpecialCookie();
			yield return null;
		}
	}

	/// <summary>
	/// Returns true when a board touch must be ignored. The checks run in order and the first match
	/// wins. Item state 1 (an item picked but no tile chosen yet) still passes the item check,
	/// because only states 2 and above block.
	/// </summary>
	public bool BM_CheckDontTouch()
	{
		if (MonoSingleton<BM_cAppController>.Instance.lMsgBox.Count > 0) { //Message Box가 뜨면 블럭을 건드릴 수 없다. 
			return true;
		}

		if (m_iItemState >= 2) { //Item이 사용중이면 터치를 할 수 없다. 
			return true;
		}
		
		// Touch is refused unless both Check_DontMoveCookie(0) and m_bNoMoveNoShow are true.
		if (Check_DontMoveCookie(0) != true || m_bNoMoveNoShow != true) {
			return true;
		}
		
		// A busy board refuses touch, and so does a board with no moves (or, in time attack, no
		// time) left.
		if (bPlayGame != true || iGameEnd > 0 || m_bUsingCharSkill || m_bMovingMap == true || 
			bSpawnStop == true || 
			m_lUsingCharOrder.Count > 0 || bChkAutoMoveCookie != false || bShowtimeMatching != false || bShowtimePlay != false || lMovingCookie.size > 0) {
			return true;
		}
		if (m_bTimeAttack) {
			if (m_fConceptTime <= 0f) {
				return true;
			}
		}
		else {
			if (m_iMoveCnt <= 0) {
				return true;
			}
		}
		// This flag is checked last, so it blocks touch even on an otherwise idle board.
		if (m_bPlayStartDontTouch) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns true when the position lies outside the 9-wide window that starts at m_iStartTile1
	/// for iMvIdx1 and at m_iStartTile2 for iMvIdx2. For example, with m_iStartTile1 = 3, iMvIdx1
	/// values 3 through 11 are inside and 12 is outside. The parameters come in the order idx2,
	/// idx1.
	/// </summary>
	public bool BM_CheckScopeUserTouch(int iMvIdx2, int iMvIdx1) {
		if(iMvIdx1 < m_iStartTile1 || iMvIdx1 >= m_iStartTile1+9) {
			return true;
		}
		if(iMvIdx2 < m_iStartTile2 || iMvIdx2 >= m_iStartTile2+9) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// A null sprite hides the layer, but only when both the block and that layer are already
	/// active. A non-null sprite first activates the block and the layer, then assigns the sprite,
	/// so the caller never has to enable the objects.
	/// </summary>
	void BM_SetBlockImg(int iTileY, int iTileX, int iLayer, Sprite sprBlockImg)
	{
		if (sprBlockImg == null) {			
			if (m_asBlockObj[iTileY, iTileX].goBlock.activeInHierarchy != true) {
				return;
			}
			if (m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].gameObject.activeInHierarchy != true) {
				return;
			}
			
			m_asBlockObj[iTileY, iTileX].asprrdrLayer[iLayer].sprite = sprBlockImg;

			m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].gameObject.SetActive(false);
		} else {
			if (m_asBlockObj[iTileY, iTileX].goBlock.activeInHierarchy != true) {
				m_asBlockObj[iTileY, iTileX].goBlock.SetActive(true);
			}

			if (m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].gameObject.activeInHierarchy != true) {
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].gameObject.SetActive(true);
			}
			m_asBlockObj[iTileY, iTileX].asprrdrLayer[iLayer].sprite = sprBlockImg;
		}
	}

	/// <summary>
	/// iKind 0 turns the layer stored in i4B_123 and iKind 2 turns the one stored in i6B_123. For
	/// both kinds, a rotation tween and a scale ping-pong up to 1.2 run for SKILL_EF_BG_BLACK_TIME
	/// while m_bPuzzleTcMoveAni is true. After the wait, the tile value, sprite, rotation, scale
	/// and position are all rebuilt from iValue. The new value reaches m_asTile only after the
	/// animation, so during the turn the tile still holds its old value.
	/// </summary>
	public IEnumerator BM_CoPuzzleMoveAni(int iKind, int iTileY, int iTileX, int iLayer, int iValue, Vector3 v3RotFrom, Vector3 v3RotTo)
	{
		float fDurTime = SKILL_EF_BG_BLACK_TIME;
		float fScaleValue = 1.2f;
		
		if (iKind == 0 || iKind == 2) {
			m_bPuzzleTcMoveAni = true;
			TweenRotation ctrot = m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].gameObject.AddComponent<TweenRotation>();
			ctrot.mFactor = 0.0f;
			ctrot.from = v3RotFrom;
			ctrot.to = v3RotTo;
			ctrot.duration = fDurTime;
			ctrot.PlayForward();

			BM_cTweenScale cTweenScale = new BM_cTweenScale();
			TweenScale cScale;
			cScale = m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].gameObject.AddComponent<TweenScale>();
			cTweenScale.BM_AddScalePingpong(cScale, m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].gameObject, 1f, 1f, fScaleValue, fScaleValue, fDurTime);
			
			m_asBlockObj[iTileY, iTileX].asprrdrLayer[iLayer].sortingOrder = 
				(iKind -1) - 5;
		}

		BM_cAppController.Instance.BM_PlaySoundEf((int)BM_E_SOUND_EFFECT.nPuzRotate);

		// When the duration is zero, the code skips the wait and finishes in the same frame.
		if (fDurTime > 0f) {
			yield return new WaitForSeconds(fDurTime);
		}

		int iImgN = 0;
		int iTempIdx = 0;

		if (iKind == 0) {
			m_bPuzzleTcMoveAni = false;
			
			// This restores the layer's depth after the animation. For example, tile y=2, x=3
			// gives BLOCK_SORTINGORDER_S + 100 + 3 + 7500, so lower rows and farther-right columns
			// draw on top.
			m_asBlockObj[iTileY, iTileX].asprrdrLayer[iLayer].sortingOrder = 
				BLOCK_SORTINGORDER_S + (iTileY * 50)+ iTileX + 7500;

			m_asTile[iTileY, iTileX].i4B_123 = iValue;

			// The rotation is cleared first because several values (201, 203, 207, 211, 212) keep
			// the zero angle and set none of their own.
			m_v3SetValue.Set(0, 0, 0);
			m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
			
			// Each family shares one sprite, and the value within a family picks the angle. 201
			// and 202 alternate between 0 and -90 degrees, while 203-206 and 207-210 step through
			// 0, -90, -180 and -270.
			switch (m_asTile[iTileY, iTileX].i4B_123) {
			case 201:
				iImgN = 21;
				break;
			case 202:
				iImgN = 21;
				m_v3SetValue.Set(0, 0, -90);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 203:
				iImgN = 22;
				break;
			case 204:
				iImgN = 22;
				m_v3SetValue.Set(0, 0, -90);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 205:
				iImgN = 22;
				m_v3SetValue.Set(0, 0, -180);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 206:
				iImgN = 22;
				m_v3SetValue.Set(0, 0, -270);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 207:
				iImgN = 23;
				break;
			case 208:
				iImgN = 23;
				m_v3SetValue.Set(0, 0, -90);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 209:
				iImgN = 23;
				m_v3SetValue.Set(0, 0, -180);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 210:
				iImgN = 23;
				m_v3SetValue.Set(0, 0, -270);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 211:
				iImgN = SPAWNRATIO_W;
				break;
			case 212:
				iImgN = 25;
				break;
			}
			BM_SetBlockImg(iTileY, iTileX, iLayer, m_asprBlocks[iImgN]);
			m_v3SetValue.Set(1, 1, 1);			
			m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localScale = m_v3SetValue;
			// Scale and position are reset to the tile's resting place (x*TILE_SIZE,
			// -y*TILE_SIZE), because the tweens may have left them mid-way.
			m_v3SetValue.Set(iTileX * TILE_SIZE, -iTileY * TILE_SIZE, 0);
			m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localPosition = m_v3SetValue;
			
			// The root index on the tile is 1-based, and 0 means the tile belongs to no root. When
			// the owning root has iPRManagerInMilk above zero, iPRManagerProcCnt is set to 1 after
			// each turn.
			iTempIdx = m_asTile[iTileY, iTileX].iD4_12 -1; //0Base

			if (iTempIdx >= 0 && m_PuzzleRootManager[iTempIdx].iPRManagerInMilk > 0) {
				m_PuzzleRootManager[iTempIdx].iPRManagerProcCnt = 1;
			}
		}
		else if (iKind == 2) {
			m_bPuzzleTcMoveAni = false;
			
			// The layer 3 piece goes back to a depth 2500 above the layer 2 piece on the same
			// tile.
			m_asBlockObj[iTileY, iTileX].asprrdrLayer[iLayer].sortingOrder = 
				BLOCK_SORTINGORDER_S + (iTileY * 50)+ iTileX + 10000;

			m_asTile[iTileY, iTileX].i6B_123 = iValue;
			
			m_v3SetValue.Set(0, 0, 0);
			m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
			
			// This uses the same angle rules as layer 2, but with sprites 33 to 36.
			switch (m_asTile[iTileY, iTileX].i6B_123) {
			case 201:
				iImgN = 33;
				break;
			case 202:
				iImgN = 33;
				m_v3SetValue.Set(0, 0, -90);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 203:
				iImgN = 34;
				break;
			case 204:
				iImgN = 34;
				m_v3SetValue.Set(0, 0, -90);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 205:
				iImgN = 34;
				m_v3SetValue.Set(0, 0, -180);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 206:
				iImgN = 34;
				m_v3SetValue.Set(0, 0, -270);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 207:
				iImgN = 35;
				break;
			case 208:
				iImgN = 35;
				m_v3SetValue.Set(0, 0, -90);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 209:
				iImgN = 35;
				m_v3SetValue.Set(0, 0, -180);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 210:
				iImgN = 35;
				m_v3SetValue.Set(0, 0, -270);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				break;
			case 211:
				iImgN = 36;
				break;

			}
			BM_SetBlockImg(iTileY, iTileX, iLayer, m_asprBlocks[iImgN]);
			m_v3SetValue.Set(1, 1, 1);			
			m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localScale = m_v3SetValue;
			m_v3SetValue.Set(iTileX * TILE_SIZE, -iTileY * TILE_SIZE, 0);
			m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localPosition = m_v3SetValue;
			
			iTempIdx = m_asTile[iTileY, iTileX].iD5_12 -1;

			if (iTempIdx >= 0 && m_PuzzleRootManager[iTempIdx].iPRManagerInMilk > 0) {
				m_PuzzleRootManager[iTempIdx].iPRManagerProcCnt = 1;
			}
		}
	}

	/// <summary>
	/// Turns the pieces on the pressed tile one step. The layer 2 piece (i4B_123) and the layer 3
	/// piece (i6B_123) are each handled, so one press can start two animations. Positions outside
	/// the 9x9 window are ignored.
	/// </summary>
	public void BM_PressBlock(int iTileY, int iTileX)
	{
		m_v3SetValue.Set(0, 0, 0);

		Vector3 fromLocRot = m_v3SetValue;
		Vector3 toLocRot = m_v3SetValue;
		
		if(iTileX < m_iStartTile1 || iTileX >= m_iStartTile1+9) {
			return;
		}
		if(iTileY < m_iStartTile2 || iTileY >= m_iStartTile2+9) {
			return;
		}
		
		// A piece that belongs to a completed root cannot be turned; the tile's layer 3 piece is
		// still checked on its own. The root index stored on the tile is 1-based, and 0 means it
		// belongs to no root.
		if (m_asTile[iTileY, iTileX].i4B_123 >= 201 && m_asTile[iTileY, iTileX].i4B_123 <= 212) {
			bool bResult = false;
			// For layer 2, a completed root blocks the turn only when iD4_8 is also 0.
			if (m_asTile[iTileY, iTileX].iD4_12 > 0 && m_asTile[iTileY, iTileX].iD4_8 == 0) {
				if (m_PuzzleRootManager[m_asTile[iTileY, iTileX].iD4_12 -1].bPRManagerComplete) {
					bResult = true;
				}
			}
			
			if (bResult != true) {				
				int iLayer = 2;
				int iValue = m_asTile[iTileY, iTileX].i4B_123;
				// Computes the next value: 201 and 202 swap, while 203→204→205→206→203 and
				// 207→208→209→210→207 cycle. Any other value, including 211 and 212, returns at
				// once. Returning here also skips the layer 3 check below.
				switch (iValue) {
				case 201:
					iValue = 202;
					break;
				case 202:
					iValue = 201;
					break;
				case 203:
					iValue = 204;
					break;
				case 204:
					iValue = 205;
					break;
				case 205:
					iValue = 206;
					break;
				case 206:
					iValue = 203;
					break;
				case 207:
					iValue = 208;
					break;
				case 208:
					iValue = 209;
					break;
				case 209:
					iValue = 210;
					break;
				case 210:
					iValue = 207;
					break;
				default: return;
				}
				
				// The angle that matches the current value is reapplied before it is read, so the
				// tween starts from the value's true angle rather than a leftover one.
				m_v3SetValue.Set(0, 0, 0);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				
				switch (m_asTile[iTileY, iTileX].i4B_123) {
				case 201:
					break;
				case 202:
					m_v3SetValue.Set(0, 0, -90);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue); break;					
				case 203:
					break;
				case 204:
					m_v3SetValue.Set(0, 0, -90);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 205:
					m_v3SetValue.Set(0, 0, -180);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 206:
					m_v3SetValue.Set(0, 0, -270);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 207:
					break;
				case 208:
					m_v3SetValue.Set(0, 0, -90);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 209:
					m_v3SetValue.Set(0, 0, -180);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 210:
					m_v3SetValue.Set(0, 0, -270);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 211:
					break;
				case 212:
					break;
				}
				
				// eulerAngles reads back in the 0 to 360 range. For example, a 204 piece at -90
				// reads z = 270, so the tween runs from 270 to 180. The animation then snaps the
				// piece to the angle of 205, which is -180.
				fromLocRot = m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation.eulerAngles;			
				toLocRot = fromLocRot;
				toLocRot.z -= 90.0f;
				
				StartCoroutine(BM_CoPuzzleMoveAni(0, iTileY, iTileX, iLayer, iValue, fromLocRot, toLocRot));
			}
		}
		if (m_asTile[iTileY, iTileX].i6B_123 >= 201 && m_asTile[iTileY, iTileX].i6B_123 <= 212) {
			bool bResult = false;
			// Unlike layer 2, a completed root here returns from the whole method, and no
			// iD5_8-style check applies.
			if (m_asTile[iTileY, iTileX].iD5_12 > 0) {
				if (m_PuzzleRootManager[m_asTile[iTileY, iTileX].iD5_12 -1].bPRManagerComplete) {
					return;
				}
			}
			
			if (bResult != true) {
				int iLayer = 3;
				int iValue = m_asTile[iTileY, iTileX].i6B_123;
				switch (iValue) {
				case 201:
					iValue = 202;
					break;
				case 202:
					iValue = 201;
					break;
				case 203:
					iValue = 204;
					break;
				case 204:
					iValue = 205;
					break;
				case 205:
					iValue = 206;
					break;
				case 206:
					iValue = 203;
					break;
				case 207:
					iValue = 208;
					break;
				case 208:
					iValue = 209;
					break;
				case 209:
					iValue = 210;
					break;
				case 210:
					iValue = 207;
					break;
				default: return;
				}
				
				m_v3SetValue.Set(0, 0, 0);
				m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
				
				switch (m_asTile[iTileY, iTileX].i6B_123) {
				case 201:
					break;
				case 202:
					m_v3SetValue.Set(0, 0, -90);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 203:
					break;					
				case 204:
					m_v3SetValue.Set(0, 0, -90);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 205:
					m_v3SetValue.Set(0, 0, -180);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 206:
					m_v3SetValue.Set(0, 0, -270);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 207:
					break;
				case 208:
					m_v3SetValue.Set(0, 0, -90);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 209:
					m_v3SetValue.Set(0, 0, -180);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 210:
					m_v3SetValue.Set(0, 0, -270);
					m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
					break;
				case 211:
					break;
				}
				fromLocRot = m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation.eulerAngles;
				toLocRot = fromLocRot;
				toLocRot.z -= 90.0f;
				
				StartCoroutine(BM_CoPuzzleMoveAni(2, iTileY, iTileX, iLayer, iValue, fromLocRot, toLocRot));
			}
		}
	}
	
	/// <summary>
	/// m_iItemState 0 means no item is picked, 1 means an item is picked and waiting for a tile,
	/// and 2 means an item is in use. Presses during state 2, or while the mission-ready popup is
	/// up, do nothing. In state 1, pressing the button of the item already picked cancels it, and
	/// pressing the other button is ignored.
	/// </summary>
	public void BM_BtnItem(int iIndex, Vector3 v3Pos) {
		if (m_iItemState == 2) {
			return;
		}

		if(MonoSingleton<BM_cUI_Ingame>.Instance.goMissionReady.activeInHierarchy) { //게임을 시작 하지 않고, 팝업만 켜둔 상태에서 아이템 이펙트 방지
			return;
		}
		
		MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf((int)BM_E_SOUND_EFFECT.nBtnSelect);

		goTileGuide.SetActive(false);

		switch (m_iItemState) {
		case 0: //Active
			if (m_bCheckGameEnd == false && BM_CheckDontTouch() != true) {

				// The buy popup opens only when the item's count is zero and no item popup is
				// open; in every other case the item is picked. Indices other than 0 and 1 skip
				// the count check.
				if(iIndex == 0 && MonoSingleton<BM_cAppController>.Instance.sUserInfo.iSingleItem == 0 &&
				   MonoSingleton<BM_cUI_Ingame>.Instance.bOpenItemPopup == false) {
					MonoSingleton<BM_cUI_Ingame>.Instance.OpenItemBuyPopup(iIndex);
				}
				else if(iIndex == 1 && MonoSingleton<BM_cAppController>.Instance.sUserInfo.iCrossItem == 0 &&
				        MonoSingleton<BM_cUI_Ingame>.Instance.bOpenItemPopup == false) {
					MonoSingleton<BM_cUI_Ingame>.Instance.OpenItemBuyPopup(iIndex);
				}
				else {
					m_iItemState = 1;
					m_iItemIndex = iIndex;
					
					// Effect 93 plays at the button position passed in, truncated to whole
					// numbers.
					StartCoroutine(BM_CoStartInGameEf(93, null, -1, -1, (int) v3Pos.x, (int) v3Pos.y, 0, 0, 0, 0));
					
					// The backdrop fades from 0 to 0.8 alpha over the same time used by the
					// piece-turn animation. It is only started when not already shown, so repeated
					// picks do not restart the fade.
					if(m_goBgBlack.activeInHierarchy != true) {
						m_goBgBlack.SetActive(true);				
						m_goBgBlack.GetComponent<TweenAlpha>().duration = SKILL_EF_BG_BLACK_TIME;
						m_goBgBlack.GetComponent<TweenAlpha>().from = 0.0f;
						m_goBgBlack.GetComponent<TweenAlpha>().to = 0.8f;
						m_goBgBlack.GetComponent<TweenAlpha>().PlayForward();
					}

					if(m_goItemUseText.activeInHierarchy != true) {
						m_goItemUseText.SetActive(true);

						if(iIndex == 0){
							m_goItemUseText.transform.GetChild(0).GetComponent<UILabel>().text = MonoSingleton<BM_cAppController>.Instance.GetLangString((int)ELANG_STRING.STR_INGAME_ITEM_USE_1);
						}
						else {
							m_goItemUseText.transform.GetChild(0).GetComponent<UILabel>().text = MonoSingleton<BM_cAppController>.Instance.GetLangString((int)ELANG_STRING.STR_INGAME_ITEM_USE_2);
						}
					}
				}
			}
			break;
		case 1: //Cancel
			switch (iIndex) {
			case 0:
				if (m_iItemIndex == 0) {
					BM_ItemShowEfDestoryFnCombine();
				}
				break;
			case 1:
				if (m_iItemIndex == 1) {
					BM_ItemShowEfDestoryFnCombine();
				}
				break;
			}
			break;
		}
	}
	
	/// <summary>
	/// Block tiles and tiles that cannot take an item are ignored. Otherwise the user's stock is
	/// reduced first, then the effect starts. The compound assignment yields the new count, so a
	/// stock of 3 writes 2 and shows 2.
	/// </summary>
	public void BM_PressItemBlock(int iTileY, int iTileX)
	{
		if (BM_IsBlockTile(iTileY, iTileX)) {
			return;
		}
		if (BM_IsItemTile(iTileY, iTileX) != true) {
			return;
		}
		
		switch (m_iItemIndex) {
		case 0:
			MonoSingleton<BM_cUI_Ingame>.Instance.SetItemCount(0, (MonoSingleton<BM_cAppController>.Instance.sUserInfo.iSingleItem -= 1));
			break;

		case 1:
			MonoSingleton<BM_cUI_Ingame>.Instance.SetItemCount(1, (MonoSingleton<BM_cAppController>.Instance.sUserInfo.iCrossItem -= 1));
			break;
		}

		BM_ActiveItemBlock(iTileY, iTileX);
	}

	/// <summary>
	/// With bTimeItem true, nothing in this method runs. Otherwise the guide and hints are cleared
	/// and m_iItemState becomes 2, which makes BM_CheckDontTouch refuse all touch and BM_BtnItem
	/// ignore presses. Item 0 plays effect 91 with the bomb sound, and item 1 plays effect 92 with
	/// the booster sound, both at the tile's board position.
	/// </summary>
	public void BM_ActiveItemBlock(int iTileY, int iTileX, bool bTimeItem = false)
	{
		if (bTimeItem != true) {
			goTileGuide.SetActive(false);
			Init_CookieHint();
			iCheckHintCnt = 0;
			
			m_iItemState = 2; //On Block Selected Effect;
			
			int iPosX, iPosY;
			
			switch (m_iItemIndex) {
			case 0:
				iPosX = iTileX * TILE_SIZE;
				iPosY = -iTileY * TILE_SIZE;

				StartCoroutine(BM_CoStartInGameEf(91, null, iTileY, iTileX, iPosX, iPosY, 0, 1f, 0, 0));
				MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf((int)BM_E_SOUND_EFFECT.nItemBomb, 0.5f);
				break;
			case 1:
				iPosX = iTileX * TILE_SIZE;
				iPosY = -iTileY * TILE_SIZE;
				
				StartCoroutine(BM_CoStartInGameEf(92, null, iTileY, iTileX, iPosX, iPosY, 0, 1f, 0, 0));
				MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf((int)BM_E_SOUND_EFFECT.nItemBooster, 1f);
				break;
			}      
        }
	}

	/// <summary>
	/// Adds iCnt when bSet is true and subtracts it otherwise, then updates the label. PVP mode
	/// leaves the count untouched.
	/// </summary>
	void BM_SetMoveCnt(int iCnt, bool bSet, bool bCheck)
	{		
		if (_PVPMode == true) {
			return;
		}

		if (bSet) {
			m_iMoveCnt += iCnt;
		}
		else {
			m_iMoveCnt -= iCnt;
		}

		MonoSingleton<BM_cUI_Ingame>.Instance.BM_SetLbMoveCount(m_iMoveCnt);
				
		if (bShowtimePlay == true) {
			///No countdown popup during showtime.
			return;
		}
		if (iShowtimeType == 2 || iShowtimeType == 3) {
			///No countdown popup for showtime types 2 and 3.
			return;
		}
		// The popup fires only when the new count lands exactly on 5. For example, 6 minus 1 or 7
		// minus 2 triggers it, but 6 minus 2 goes straight to 4 and never does.
		if (m_iMoveCnt == 5) {
			MonoSingleton<BM_cUI_Ingame>.Instance.BM_CallCountdownPopup();
		}
		return;
	}

	/// <summary>
	/// Shape codes 1 to 10 are checked against direction codes 1 to 4; 11 matches anything, and any
	/// other code fails. The first switch limits which previous direction may pass through the base
	/// shape, and for some shapes which direction may leave it. The second switch requires both
	/// shapes to have an opening toward each other in iDir. Directions 1 and 2 use mirrored shape
	/// sets, and so do 3 and 4.
	/// </summary>
	bool BM_CheckPuzDir(int iTileData, int iDir, int iPreDir, int iBaseTileData)
	{
		if (iTileData < 1 || iTileData >= 12) {
			return false;
		}
		if (iBaseTileData < 1 || iBaseTileData >= 12) {
			return false;
		}

		// Shape 11 on either side accepts every direction before any rule is applied.
		if (iTileData == 11) {
			return true;
		}
		if (iBaseTileData == 11) {
			return true;
		}

		// For shapes 1 to 6, a previous direction outside 1 to 4 (such as 0) matches none of the
		// branches and passes. Shapes 7 to 10 each reject one previous direction and one outgoing
		// direction.
		switch (iBaseTileData) {
		case 1:
			if (iPreDir == 1) {
				if (iDir != 1) return false;
			}
			else if (iPreDir == 2) {
				if (iDir != 2) return false;
			}
			else if (iPreDir == 3 ||	iPreDir == 4) {
				return false;
			}
			break;
		case 2:
			if (iPreDir == 3) {
				if (iDir != 3) return false;
			}
			else if (iPreDir == 4) {
				if (iDir != 4) return false;
			}
			else if (iPreDir == 1 ||	iPreDir == 2) {
				return false;
			}
			break;
		case 3:
			if (iPreDir == 3) {
				if (iDir != 1) return false;
			}
			else if (iPreDir == 2) {
				if (iDir != 4) return false;
			}
			else if (iPreDir == 1 ||	iPreDir == 4) {
				return false;
			}
			break;
		case 4:
			if (iPreDir == 4) {
				if (iDir != 1) return false;
			}
			else if (iPreDir == 2) {
				if (iDir != 3) return false;
			}
			else if (iPreDir == 1 ||	iPreDir == 3) {
				return false;
			}
			break;
		case 5:
			if (iPreDir == 4) {
				if (iDir != 2) return false;
			}
			else if (iPreDir == 1) {
				if (iDir != 3) return false;
			}
			else if (iPreDir == 2 ||	iPreDir == 3) {
				return false;
			}
			break;
		case 6:
			if (iPreDir == 3) {
				if (iDir != 2) return false;
			}
			else if (iPreDir == 1) {
				if (iDir != 4) return false;
			}
			else if (iPreDir == 2 ||	iPreDir == 4) {
				return false;
			}
			break;
		case 7:
			if (iPreDir == 2 || iDir == 1) {
				return false;
			}
			break;
		case 8:
			if (iPreDir == 4 || iDir == 3) {
				return false;
			}
			break;
		case 9:
			if (iPreDir == 1 || iDir == 2) {
				return false;
			}
			break;
		case 10:
			if (iPreDir == 3 || iDir == 4) {
				return false;
			}
			break;
		}

		// Worked example: base 1, iPreDir 1, iDir 1, tile 5. The first switch passes because the
		// direction is unchanged. Then tile 5 is in the direction-1 tile set and base 1 is in its
		// base set, so the result is true. With iPreDir 3 instead, the first switch returns false.
		switch (iDir) {
		case 1:
			switch (iTileData) {
			case 1:
			case 5:
			case 6:
			case 7:
			case 8:
			case 10:
				switch (iBaseTileData) {
				case 1:
				case 3:
				case 4:
				case 8:
				case 9:
				case 10:
					return true;
				}
				break;
			}
			break;
		case 2:
			switch (iTileData) {
			case 1:
			case 3:
			case 4:
			case 8:
			case 9:
			case 10:
				switch (iBaseTileData) {
				case 1:
				case 5:
				case 6:
				case 7:
				case 8:
				case 10:
					return true;
				}
				break;
			}
			break;
		case 3:
			switch (iTileData) {
			case 2:
			case 3:
			case 6:
			case 7:
			case 8:
			case 9:
				switch (iBaseTileData) {
				case 2:
				case 4:
				case 5:
				case 7:
				case 9:
				case 10:
					return true;
				}
				break;
			}
			break;
		case 4:
			switch (iTileData) {
			case 2:
			case 4:
			case 5:
			case 7:
			case 9:
			case 10:
				switch (iBaseTileData) {
				case 2:
				case 3:
				case 6:
				case 7:
				case 8:
				case 9:
					return true;
				}
				break;
			}
			break;
		}

		return false;
	}
}
