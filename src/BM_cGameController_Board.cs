using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BM_cGameController : MonoSingleton<BM_cGameController> {
	public const int TILE_SIZE = 74;
	public const int SPAWNRATIO_W = 24;
	public const int BLOCK_SORTINGORDER_S = -10000;
	public const int COOKIE_SORTINGORDER_S = -1000;
	public const int SCORE_BLOCK = 90;
	public const float SKILL_EF_BG_BLACK_TIME = 0.3f;

	public struct _sTileInfo
	{
		public int iD1_2;		// flow direction 1-8, 0 = no tile
		public int iD1_34;		// pipe whose entrance is this tile
		public int iD1_56;		// pipe whose exit is this tile
		public int i4B_123;		// layer 2: 1-10 breakable block (hits left), 11-16 deflector, 201-212 pipe piece
		public int iD4_12;		// root (1-based) of the layer 2 pipe piece
		public int iD4_8;
		public int i6B_123;		// layer 3: 24, 25, 26 (both) slot-reward block, 201-211 pipe piece
		public int i6B_45;		// for 26: tens digit its 25 part, ones digit its 24 part (0 stands, 1 gone)
		public int iD5_12;		// root (1-based) of the layer 3 pipe piece
	}

	public struct _sBlockObj
	{
		public GameObject goBlock;
		public Transform[] atrLayer;
		public SpriteRenderer[] asprrdrLayer;
	}

	public struct _sPipeInfo
	{
		public int iPipeInTileX, iPipeInTileY, iPipeInDir;
		public int iPipeOutTileX, iPipeOutTileY, iPipeOutDir;
	}

	public struct _sPuzzleRootManager
	{
		// The milk enters the piece on this tile moving in this direction.
		public int iPRManagerStartX, iPRManagerStartY, iPRManagerStartDir;
		public int iPRManagerInMilk;
		public int iPRManagerProcCnt;
		public bool bPRManagerComplete;
	}

	public struct _sCookieHint
	{
		public bool[,] abCookieHint;
	}

	public struct _sSlotMachineInfo
	{
		public bool bComplete;
		public bool bMakeCookie;
		public int iSlotMachineAniCnt;
		public int iSlotMachineCurImgNum;
		public int iSlotMachineMaxImgCnt;
		public int[] aiImgNum;
		public int iSlotMachineIndex;
		public int iSlotMachineType;
		public int ix, iy;
		public GameObject goSlotMachineObj;
		public GameObject goSlotMachineEfObj;
	}

	public struct _sArrowInfo
	{
		public int iArrowActiveCnt;
		public GameObject goArrowObjShow;
		public GameObject goArrowObj;
		public Transform trsArrow;
		public int ix, iy;
		public int iTarx, iTary;
		public int iArrowDir;
		public bool bStart;
	}

	public struct _sMirrorInfo
	{
		public bool bMirrorLive;
		public int iMirrorDir;
		public int iPosx, iPosy;
		public List<_sMirrorData> lMirrorData;
		public GameObject goMirrorActiveEf;
	}

	public struct _sMirrorData
	{
		public int iSelx, iSely;
		public int iTarx, iTary;
		public _sTileInfo sBaseInfo, sModiInfo;
	}

	public struct _sMugInfo
	{
		public GameObject goMugEfObj;
	}

	public struct _sShowtimeExplode
	{
		public int iShowtimeIndex;
		public int iSCookieType;
		public int iIdxX, iIdxY;
		public int iTarIdxX, iTarIdxY;
		public int iShowtimeExplodeCnt;
		public int iShowtimeExplodeProCnt;
		public bool bRainbowEvent;
		public bool bExplodeStart, bExplodeEnd;
	}

	// Set by the scene.
	public int m_iIngameMapNum = 1;
	public Sprite[] m_asprCookies;
	public Sprite[] m_asprBlocks;
	public GameObject m_goBlocks;
	public GameObject[] m_agoIngameEffect;
	public BM_cObjectPool m_opCookie = new BM_cObjectPool();
	public BM_cObjectPool m_opIngame18Ef = new BM_cObjectPool();
	public Transform trBoardRoot;
	public Transform trCookieRoot;
	public Transform trEtc;
	public Transform trCharCam;
	public GameObject m_goBgBlack;
	public GameObject m_goItemUseText;
	public GameObject goTileGuide;

	// The map.
	public int m_iMapSizeW, m_iMapSizeH;
	public int m_iStartTile1, m_iStartTile2;
	public _sTileInfo[,] m_asTile;
	public _sBlockObj[,] m_asBlockObj;
	public _sPipeInfo[] m_asPipeInfo = new _sPipeInfo[1];
	public _sPuzzleRootManager[] m_PuzzleRootManager = new _sPuzzleRootManager[0];
	public BM_cCookie[,] m_acCookie;
	public List<_sSlotMachineInfo> m_lSlotMachineInfo = new List<_sSlotMachineInfo>();
	public int m_iSlotMachineMaxIdxCnt;
	public List<_sArrowInfo> m_lArrowInfo = new List<_sArrowInfo>();
	public List<_sMirrorInfo> m_lMirrorInfo = new List<_sMirrorInfo>();
	public List<_sMugInfo> m_lMugInfo = new List<_sMugInfo>();
	public bool m_bUsingMilk;
	public bool m_bPuzzleTcMoveAni;

	// Effects kept by the code.
	public GameObject[] m_agoRainbowCenter = new GameObject[10];
	public List<GameObject> m_lIngameObj = new List<GameObject>();
	public GameObject m_goItemSelEf;
	Vector3 m_v3SetValue;

	// Matching, moving and showtime.
	bool[,] m_abChkMatching = new bool[5, 5];
	bool[,] m_abChkMatchingBase = new bool[5, 5];
	bool[,] m_abChkMatchingCheck = new bool[5, 5];
	public _sCookieHint m_sCookieHint = new _sCookieHint { abCookieHint = new bool[5, 5] };
	List<BM_cCookie> m_lHintCookie = new List<BM_cCookie>();
	public List<_sShowtimeExplode> lShowtimeExplode = new List<_sShowtimeExplode>();
	BM_cTimeCall acTimeCall;
	int iExplodeCalCnt;
	int[] m_iCookieDirAutoMove = new int[3];
	public BetterList<BM_cCookie> lMovingCookie = new BetterList<BM_cCookie>();
	public int m_iAutoMatchingCnt;
	public int iCheckHintCnt;
	public bool bShowtimeMatching;
	public bool bShowtimePlay;
	public int iShowtimeType;

	// Game and input state.
	public int m_iScore;
	public int m_iMoveCnt;
	public int m_iItemState;
	public int m_iItemIndex;
	public bool m_bCheckGameEnd;
	public bool bPlayGame;
	public int iGameEnd;
	public bool m_bNoMoveNoShow;
	public bool m_bUsingCharSkill, m_bMovingMap, bSpawnStop, bChkAutoMoveCookie;
	public List<int> m_lUsingCharOrder = new List<int>();
	public bool m_bTimeAttack;
	public float m_fConceptTime;
	public bool m_bPlayStartDontTouch;
	public bool _PVPMode;
	public int m_iUIMissionChkCnt;

	/// <summary>
	/// Loads map m_iIngameMapNum, builds the board and starts the loops the map needs.
	/// </summary>
	void Start()
	{
		int[,] aiKind;
		int iMoveCnt = BM_LoadMap(Resources.Load<TextAsset>("Map/" + m_iIngameMapNum).text, out aiKind);

		BM_MakeBlockObj();

		m_acCookie = new BM_cCookie[m_iMapSizeH, m_iMapSizeW];
		for (int y = 0; y < m_iMapSizeH; y++) {
			for (int x = 0; x < m_iMapSizeW; x++) {
				if (aiKind[y, x] > 0) {
					BM_CreateCookie(y, x, (BM_eCookieKind)aiKind[y, x]);
				}
			}
		}

		BM_SetMoveCnt(iMoveCnt, true, false);
		bPlayGame = true;
		m_bNoMoveNoShow = true;

		StartCoroutine(BM_CoProcess_Board());
		StartCoroutine(BM_CoProcess_ExplodeSpecialCookie());
		StartCoroutine(BM_CoCheckCookieHint());
		if (m_PuzzleRootManager.Length > 0) {
			StartCoroutine(BM_CoProcess_Milk());
		}
		if (m_lSlotMachineInfo.Count > 0) {
			StartCoroutine(BM_CoProcess_SlotMachine());
		}
		if (m_lArrowInfo.Count > 0) {
			StartCoroutine(BM_CoProcess_Arrow());
		}
	}

	/// <summary>
	/// Reads the map text: the tiles, pipes, roots, slots, arrows and mirrors go into their fields,
	/// the cookie kinds to place into aiKind. Returns the moves. A line a word and its numbers:
	/// "size W H windowX windowY moves"; "dir", then H rows of W tile values (iD1_2, 0 no tile);
	/// "kind", then H rows of W cookie kinds (0 none); "tile X Y field=value ..." (i4B_123, i6B_123,
	/// i6B_45, iD4_12, iD4_8, iD5_12); "pipe N inX inY inDir outX outY outDir"; "root N startX
	/// startY startDir"; "slot X Y type group img,img,..."; "arrow X Y dir"; "mirror X Y dir".
	/// </summary>
	int BM_LoadMap(string strMap, out int[,] aiKind)
	{
		int iMoveCnt = 0;
		aiKind = null;

		string[] astrLine = strMap.Replace("\r", "").Split('\n');
		for (int iLine = 0; iLine < astrLine.Length; iLine++) {
			string[] astrWord = BM_SplitWords(astrLine[iLine]);
			if (astrWord.Length == 0) {
				continue;
			}

			switch (astrWord[0]) {
			case "size":
				m_iMapSizeW = int.Parse(astrWord[1]);
				m_iMapSizeH = int.Parse(astrWord[2]);
				m_iStartTile1 = int.Parse(astrWord[3]);
				m_iStartTile2 = int.Parse(astrWord[4]);
				iMoveCnt = int.Parse(astrWord[5]);
				m_asTile = new _sTileInfo[m_iMapSizeH, m_iMapSizeW];
				aiKind = new int[m_iMapSizeH, m_iMapSizeW];
				break;
			case "dir":
			case "kind":
				// H rows of W numbers follow.
				for (int y = 0; y < m_iMapSizeH; y++) {
					iLine++;
					string[] astrRow = BM_SplitWords(astrLine[iLine]);
					for (int x = 0; x < m_iMapSizeW; x++) {
						if (astrWord[0] == "dir") {
							m_asTile[y, x].iD1_2 = int.Parse(astrRow[x]);
						}
						else {
							aiKind[y, x] = int.Parse(astrRow[x]);
						}
					}
				}
				break;
			case "tile":
				{
					int iX = int.Parse(astrWord[1]);
					int iY = int.Parse(astrWord[2]);
					for (int i = 3; i < astrWord.Length; i++) {
						string[] astrField = astrWord[i].Split('=');
						int iValue = int.Parse(astrField[1]);
						switch (astrField[0]) {
						case "i4B_123": m_asTile[iY, iX].i4B_123 = iValue; break;
						case "i6B_123": m_asTile[iY, iX].i6B_123 = iValue; break;
						case "i6B_45": m_asTile[iY, iX].i6B_45 = iValue; break;
						case "iD4_12": m_asTile[iY, iX].iD4_12 = iValue; break;
						case "iD4_8": m_asTile[iY, iX].iD4_8 = iValue; break;
						case "iD5_12": m_asTile[iY, iX].iD5_12 = iValue; break;
						}
					}
				}
				break;
			case "pipe":
				{
					int iPipe = int.Parse(astrWord[1]);
					if (iPipe >= m_asPipeInfo.Length) {
						System.Array.Resize(ref m_asPipeInfo, iPipe + 1);
					}
					m_asPipeInfo[iPipe].iPipeInTileX = int.Parse(astrWord[2]);
					m_asPipeInfo[iPipe].iPipeInTileY = int.Parse(astrWord[3]);
					m_asPipeInfo[iPipe].iPipeInDir = int.Parse(astrWord[4]);
					m_asPipeInfo[iPipe].iPipeOutTileX = int.Parse(astrWord[5]);
					m_asPipeInfo[iPipe].iPipeOutTileY = int.Parse(astrWord[6]);
					m_asPipeInfo[iPipe].iPipeOutDir = int.Parse(astrWord[7]);
					m_asTile[m_asPipeInfo[iPipe].iPipeInTileY, m_asPipeInfo[iPipe].iPipeInTileX].iD1_34 = iPipe;
					m_asTile[m_asPipeInfo[iPipe].iPipeOutTileY, m_asPipeInfo[iPipe].iPipeOutTileX].iD1_56 = iPipe;
				}
				break;
			case "root":
				{
					int iRoot = int.Parse(astrWord[1]);
					if (iRoot > m_PuzzleRootManager.Length) {
						System.Array.Resize(ref m_PuzzleRootManager, iRoot);
					}
					m_PuzzleRootManager[iRoot - 1].iPRManagerStartX = int.Parse(astrWord[2]);
					m_PuzzleRootManager[iRoot - 1].iPRManagerStartY = int.Parse(astrWord[3]);
					m_PuzzleRootManager[iRoot - 1].iPRManagerStartDir = int.Parse(astrWord[4]);
					// The milk runs through every root once at the start.
					m_PuzzleRootManager[iRoot - 1].iPRManagerProcCnt = 1;
				}
				break;
			case "slot":
				{
					_sSlotMachineInfo sSlot = new _sSlotMachineInfo();
					sSlot.ix = int.Parse(astrWord[1]);
					sSlot.iy = int.Parse(astrWord[2]);
					sSlot.iSlotMachineType = int.Parse(astrWord[3]);
					sSlot.iSlotMachineIndex = int.Parse(astrWord[4]);
					string[] astrImg = astrWord[5].Split(',');
					sSlot.aiImgNum = new int[astrImg.Length];
					for (int i = 0; i < astrImg.Length; i++) {
						sSlot.aiImgNum[i] = int.Parse(astrImg[i]);
					}
					sSlot.iSlotMachineMaxImgCnt = astrImg.Length;
					sSlot.iSlotMachineAniCnt = -1;
					sSlot.iSlotMachineCurImgNum = 297 + sSlot.aiImgNum[0];
					m_lSlotMachineInfo.Add(sSlot);
					if (sSlot.iSlotMachineIndex > m_iSlotMachineMaxIdxCnt) {
						m_iSlotMachineMaxIdxCnt = sSlot.iSlotMachineIndex;
					}
				}
				break;
			case "arrow":
				{
					_sArrowInfo sArrow = new _sArrowInfo();
					sArrow.ix = int.Parse(astrWord[1]);
					sArrow.iy = int.Parse(astrWord[2]);
					sArrow.iArrowDir = int.Parse(astrWord[3]);
					sArrow.iTarx = -1;
					sArrow.iTary = -1;
					m_lArrowInfo.Add(sArrow);
				}
				break;
			case "mirror":
				{
					_sMirrorInfo sMirror = new _sMirrorInfo();
					sMirror.iPosx = int.Parse(astrWord[1]);
					sMirror.iPosy = int.Parse(astrWord[2]);
					sMirror.iMirrorDir = int.Parse(astrWord[3]);
					sMirror.bMirrorLive = true;
					sMirror.lMirrorData = new List<_sMirrorData>();
					m_lMirrorInfo.Add(sMirror);
				}
				break;
			}
		}
		return iMoveCnt;
	}

	static string[] BM_SplitWords(string strLine)
	{
		return strLine.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// Makes each tile's block object under trBoardRoot: four layers, each a SpriteRenderer at the
	/// tile's place. Layer 0 shows the tile, 1 a slot, 2 and 3 the pieces (and the arrow on 3).
	/// </summary>
	void BM_MakeBlockObj()
	{
		int[] aiLayerOrder = { 0, 2500, 7500, 10000 };

		m_asBlockObj = new _sBlockObj[m_iMapSizeH, m_iMapSizeW];
		for (int y = 0; y < m_iMapSizeH; y++) {
			for (int x = 0; x < m_iMapSizeW; x++) {
				GameObject goBlock = new GameObject("Block_" + y + "_" + x);
				goBlock.transform.parent = trBoardRoot;
				m_asBlockObj[y, x].goBlock = goBlock;
				m_asBlockObj[y, x].atrLayer = new Transform[4];
				m_asBlockObj[y, x].asprrdrLayer = new SpriteRenderer[4];
				for (int iLayer = 0; iLayer < 4; iLayer++) {
					GameObject goLayer = new GameObject("Layer" + iLayer);
					goLayer.transform.parent = goBlock.transform;
					goLayer.transform.localPosition = new Vector3(x * TILE_SIZE, -y * TILE_SIZE, 0f);
					m_asBlockObj[y, x].atrLayer[iLayer] = goLayer.transform;
					m_asBlockObj[y, x].asprrdrLayer[iLayer] = goLayer.AddComponent<SpriteRenderer>();
					m_asBlockObj[y, x].asprrdrLayer[iLayer].sortingOrder = BLOCK_SORTINGORDER_S + (y * 50) + x + aiLayerOrder[iLayer];
					goLayer.SetActive(false);
				}

				if (m_asTile[y, x].iD1_2 != eTILE_DIR.eDIR_NONE) {
					BM_SetBlockImg(y, x, 0, m_asprBlocks[0]);
				}
				BM_ShowPiece(y, x, 2);
				BM_ShowPiece(y, x, 3);
			}
		}

		// A slot spins its image on layer 1; its completion effect is a sprite of the winning image.
		for (int i = 0; i < m_lSlotMachineInfo.Count; i++) {
			_sSlotMachineInfo sSlot = m_lSlotMachineInfo[i];
			_sBlockObj sBlock = m_asBlockObj[sSlot.iy, sSlot.ix];

			BM_SetBlockImg(sSlot.iy, sSlot.ix, 1, m_asprBlocks[sSlot.iSlotMachineCurImgNum]);
			sSlot.goSlotMachineObj = sBlock.atrLayer[1].gameObject;

			GameObject goEf = new GameObject("SlotEf");
			goEf.transform.parent = sBlock.goBlock.transform;
			goEf.transform.localPosition = sBlock.atrLayer[1].localPosition;
			SpriteRenderer sprrdrEf = goEf.AddComponent<SpriteRenderer>();
			sprrdrEf.sprite = m_asprBlocks[297 + sSlot.aiImgNum[5]];
			sprrdrEf.sortingOrder = sBlock.asprrdrLayer[1].sortingOrder + 1;
			goEf.SetActive(false);
			sSlot.goSlotMachineEfObj = goEf;

			m_lSlotMachineInfo[i] = sSlot;
		}

		for (int i = 0; i < m_lArrowInfo.Count; i++) {
			BM_SetBlockImg(m_lArrowInfo[i].iy, m_lArrowInfo[i].ix, 3, m_asprBlocks[183]);
		}
	}

	/// <summary>
	/// Shows the tile's layer 2 or 3 piece as its value now stands; no piece hides the layer.
	/// Images: pipe pieces as BM_CoPuzzleMoveAni sets them; layer 2 blocks and deflectors their
	/// value (a breakable block its hits left); layer 3 blocks 44 (24), 45 (25), 46 (26), and for
	/// a 26 that has lost a part, the part left.
	/// </summary>
	void BM_ShowPiece(int iTileY, int iTileX, int iLayer)
	{
		int iValue = (iLayer == 2) ? m_asTile[iTileY, iTileX].i4B_123 : m_asTile[iTileY, iTileX].i6B_123;
		int iImgN = -1;
		float fAngle = 0f;

		if (iValue >= 201 && iValue <= 212) {
			if (iValue <= 202) {
				iImgN = 21;
				fAngle = (iValue - 201) * -90f;
			}
			else if (iValue <= 206) {
				iImgN = 22;
				fAngle = (iValue - 203) * -90f;
			}
			else if (iValue <= 210) {
				iImgN = 23;
				fAngle = (iValue - 207) * -90f;
			}
			else if (iValue == 211) {
				iImgN = SPAWNRATIO_W;
			}
			else {
				iImgN = 25;
			}
			if (iLayer == 3) {
				iImgN += 12;
			}
		}
		else if (iLayer == 2 && iValue > 0) {
			iImgN = iValue;
		}
		else if (iLayer == 3 && iValue == 26) {
			if (m_asTile[iTileY, iTileX].i6B_45 == 0) {
				iImgN = 46;
			}
			else if (m_asTile[iTileY, iTileX].i6B_45 % 10 == 1) {
				iImgN = 45;
			}
			else {
				iImgN = 44;
			}
		}
		else if (iLayer == 3 && iValue > 0) {
			iImgN = iValue + 20;
		}

		m_v3SetValue.Set(0, 0, fAngle);
		m_asBlockObj[iTileY, iTileX].atrLayer[iLayer].localRotation = Quaternion.Euler(m_v3SetValue);
		BM_SetBlockImg(iTileY, iTileX, iLayer, (iImgN < 0) ? null : m_asprBlocks[iImgN]);
	}

	bool BM_IsOnMap(int iTileY, int iTileX)
	{
		return iTileY >= 0 && iTileY < m_iMapSizeH && iTileX >= 0 && iTileX < m_iMapSizeW;
	}

	/// <summary>
	/// Moves (iTileY, iTileX) one step in direction iDir.
	/// </summary>
	void BM_StepDir(int iDir, ref int iTileY, ref int iTileX)
	{
		switch (iDir) {
		case eMOVE_DIR.en_DOWN: iTileY++; break;
		case eMOVE_DIR.en_UP: iTileY--; break;
		case eMOVE_DIR.en_LEFT: iTileX--; break;
		case eMOVE_DIR.en_RIGHT: iTileX++; break;
		case eMOVE_DIR.en_LEFT_DOWN: iTileY++; iTileX--; break;
		case eMOVE_DIR.en_RIGHT_DOWN: iTileY++; iTileX++; break;
		case eMOVE_DIR.en_LEFT_UP: iTileY--; iTileX--; break;
		case eMOVE_DIR.en_RIGHT_UP: iTileY--; iTileX++; break;
		}
	}

	int BM_GetBlockDir(int iTileY, int iTileX)
	{
		if (BM_IsOnMap(iTileY, iTileX) != true) {
			return eTILE_DIR.eDIR_NONE;
		}
		return m_asTile[iTileY, iTileX].iD1_2;
	}

	int BM_GetSimpleBackDir(int iDir)
	{
		switch (iDir) {
		case eMOVE_DIR.en_DOWN: return eMOVE_DIR.en_UP;
		case eMOVE_DIR.en_UP: return eMOVE_DIR.en_DOWN;
		case eMOVE_DIR.en_LEFT: return eMOVE_DIR.en_RIGHT;
		case eMOVE_DIR.en_RIGHT: return eMOVE_DIR.en_LEFT;
		case eMOVE_DIR.en_LEFT_DOWN: return eMOVE_DIR.en_RIGHT_UP;
		case eMOVE_DIR.en_RIGHT_UP: return eMOVE_DIR.en_LEFT_DOWN;
		case eMOVE_DIR.en_RIGHT_DOWN: return eMOVE_DIR.en_LEFT_UP;
		case eMOVE_DIR.en_LEFT_UP: return eMOVE_DIR.en_RIGHT_DOWN;
		}
		return eTILE_DIR.eDIR_NONE;
	}

	int BM_GetBlockBackDir(int iDir, int iTileY, int iTileX)
	{
		return BM_GetSimpleBackDir(iDir);
	}

	/// <summary>
	/// The two diagonals beside a straight direction (side 0, side 1); 0 for any other direction.
	/// </summary>
	int GetSideDirMoving(int iDir, int iSide)
	{
		switch (iDir) {
		case eMOVE_DIR.en_DOWN: return (iSide == 0) ? eMOVE_DIR.en_LEFT_DOWN : eMOVE_DIR.en_RIGHT_DOWN;
		case eMOVE_DIR.en_UP: return (iSide == 0) ? eMOVE_DIR.en_RIGHT_UP : eMOVE_DIR.en_LEFT_UP;
		case eMOVE_DIR.en_LEFT: return (iSide == 0) ? eMOVE_DIR.en_LEFT_UP : eMOVE_DIR.en_LEFT_DOWN;
		case eMOVE_DIR.en_RIGHT: return (iSide == 0) ? eMOVE_DIR.en_RIGHT_DOWN : eMOVE_DIR.en_RIGHT_UP;
		}
		return eTILE_DIR.eDIR_NONE;
	}

	/// <summary>
	/// Off the map, no tile, or a layer 2 block, deflector or pipe piece.
	/// </summary>
	bool BM_IsBlockTile(int iTileY, int iTileX)
	{
		if (BM_IsOnMap(iTileY, iTileX) != true) {
			return true;
		}
		return m_asTile[iTileY, iTileX].iD1_2 == eTILE_DIR.eDIR_NONE || m_asTile[iTileY, iTileX].i4B_123 > 0;
	}

	bool BM_IsCookieTile(int iTileY, int iTileX)
	{
		return BM_IsBlockTile(iTileY, iTileX) != true;
	}

	bool BM_IsMovingCookieTile(int iTileY, int iTileX)
	{
		return BM_IsCookieTile(iTileY, iTileX);
	}

	bool BM_Is3MatchingCookieTile(int iTileY, int iTileX)
	{
		return BM_IsCookieTile(iTileY, iTileX);
	}

	bool BM_IsMatchingCookieTile(int iTileY, int iTileX)
	{
		return BM_IsCookieTile(iTileY, iTileX);
	}

	/// <summary>
	/// A layer 3 slot-reward block (24, 25 or 26) covers the tile's cookie.
	/// </summary>
	bool BM_IsLayer3Block(int iTileY, int iTileX)
	{
		return m_asTile[iTileY, iTileX].i6B_123 >= 24 && m_asTile[iTileY, iTileX].i6B_123 <= 26;
	}

	bool BM_IsItemTile(int iTileY, int iTileX)
	{
		if (BM_CheckScopeUserTouch(iTileY, iTileX)) {
			return false;
		}
		return m_acCookie[iTileY, iTileX] != null || BM_IsLayer3Block(iTileY, iTileX);
	}

	bool BM_IsPipeImgTile(int iTileY, int iTileX)
	{
		return m_asTile[iTileY, iTileX].iD1_34 > 0 || m_asTile[iTileY, iTileX].iD1_56 > 0;
	}

	/// <summary>
	/// A cookie tile whose back neighbour (against its flow) is off the map or no tile.
	/// </summary>
	bool BM_IsSpawnFromTile(int iTileY, int iTileX)
	{
		if (BM_IsCookieTile(iTileY, iTileX) != true) {
			return false;
		}
		int iBackY = iTileY, iBackX = iTileX;
		BM_StepDir(BM_GetSimpleBackDir(BM_GetBlockDir(iTileY, iTileX)), ref iBackY, ref iBackX);
		return BM_GetBlockDir(iBackY, iBackX) == eTILE_DIR.eDIR_NONE;
	}

	/// <summary>
	/// Walks back against the flow over cookie tiles: the spawn tile's column if one is reached,
	/// else -1.
	/// </summary>
	int IsSpawnTileLine(int iTileY, int iTileX)
	{
		for (int i = 0; i < m_iMapSizeW * m_iMapSizeH; i++) {
			if (BM_IsCookieTile(iTileY, iTileX) != true) {
				return -1;
			}
			if (BM_IsSpawnFromTile(iTileY, iTileX)) {
				return iTileX;
			}
			BM_StepDir(BM_GetSimpleBackDir(BM_GetBlockDir(iTileY, iTileX)), ref iTileY, ref iTileX);
		}
		return -1;
	}

	/// <summary>
	/// A moving cookie already has this cell as its target.
	/// </summary>
	bool IsComingCookie(int iTileY, int iTileX)
	{
		for (int i = 0; i < lMovingCookie.size; i++) {
			if (lMovingCookie[i].iTarIdx2 == iTileY && lMovingCookie[i].iTarIdx1 == iTileX) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A cookie slides diagonally only where nothing can come straight: the target is no spawn
	/// tile, and the tile behind it (against its flow) is a block, or holds no cookie, has none
	/// coming and lies on no spawn line.
	/// </summary>
	bool CanMoveCookieTile(int iFromY, int iFromX, int iToY, int iToX)
	{
		if (BM_IsSpawnFromTile(iToY, iToX)) {
			return false;
		}
		int iBackY = iToY, iBackX = iToX;
		BM_StepDir(BM_GetSimpleBackDir(BM_GetBlockDir(iToY, iToX)), ref iBackY, ref iBackX);
		if (BM_IsBlockTile(iBackY, iBackX)) {
			return true;
		}
		return m_acCookie[iBackY, iBackX] == null && IsComingCookie(iBackY, iBackX) != true && IsSpawnTileLine(iBackY, iBackX) == -1;
	}

	/// <summary>
	/// True while at most iCnt cookies move.
	/// </summary>
	bool Check_DontMoveCookie(int iCnt)
	{
		return lMovingCookie.size <= iCnt;
	}

	/// <summary>
	/// A cookie rests in the cell and is neither moving, in showtime nor dying.
	/// </summary>
	bool BM_IsSettledCookie(int iTileY, int iTileX)
	{
		BM_cCookie cCookie = m_acCookie[iTileY, iTileX];
		return cCookie != null && cCookie.bMoving != true && cCookie.bShowtime != true && cCookie.bDying != true;
	}

	/// <summary>
	/// Swaps the cookies of two cells, with their cell indices and places.
	/// </summary>
	void BM_SwapCookie(int iTileY, int iTileX, int iToY, int iToX)
	{
		BM_cCookie cCookie = m_acCookie[iTileY, iTileX];
		m_acCookie[iTileY, iTileX] = m_acCookie[iToY, iToX];
		m_acCookie[iToY, iToX] = cCookie;

		cCookie = m_acCookie[iTileY, iTileX];
		cCookie.iRow = iTileY;
		cCookie.iCol = iTileX;
		cCookie.transform.localPosition = new Vector3(iTileX * TILE_SIZE, -iTileY * TILE_SIZE, 0f);

		cCookie = m_acCookie[iToY, iToX];
		cCookie.iRow = iToY;
		cCookie.iCol = iToX;
		cCookie.transform.localPosition = new Vector3(iToX * TILE_SIZE, -iToY * TILE_SIZE, 0f);
	}

	IEnumerator BM_CoProcess_Board()
	{
		while(true)
		{
			BM_Process_Board();
			yield return null;
		}
	}

	/// <summary>
	/// One frame of the board: auto-match when nothing moves and no explosion is queued, move every
	/// settled cookie, fill the empty spawn tiles, and end the game once the board is still with no
	/// moves left.
	/// </summary>
	void BM_Process_Board()
	{
		bool bMatched = false;
		if (lMovingCookie.size == 0 && lShowtimeExplode.Count == 0) {
			for (int y = m_iStartTile2; y < m_iStartTile2 + 9; y++) {
				for (int x = m_iStartTile1; x < m_iStartTile1 + 9; x++) {
					if (BM_IsSettledCookie(y, x) && Check_CookieMathching(y, x, 2) > 0) {
						// Each pass that finds a match is one more link of the chain.
						if (bMatched != true) {
							bMatched = true;
							m_iAutoMatchingCnt++;
						}
						Check_CookieMathching(y, x, 1);
					}
				}
			}
		}

		// Bottom row first, so a whole column falls together.
		bool bMoved = false;
		for (int y = m_iMapSizeH - 1; y >= 0; y--) {
			for (int x = 0; x < m_iMapSizeW; x++) {
				if (m_acCookie[y, x] != null && BM_Process_AutoMove(y, x)) {
					bMoved = true;
				}
			}
		}

		if (bSpawnStop != true) {
			for (int y = 0; y < m_iMapSizeH; y++) {
				for (int x = 0; x < m_iMapSizeW; x++) {
					if (m_acCookie[y, x] == null && BM_IsSpawnFromTile(y, x) && IsComingCookie(y, x) != true) {
						BM_CreateCookie(y, x, (BM_eCookieKind)UnityEngine.Random.Range(1, 7));
						bMoved = true;
					}
				}
			}
		}

		bChkAutoMoveCookie = bMoved || lMovingCookie.size > 0;

		// At rest the chain ends, so the next match or item scores from the first link; with no
		// moves left the game ends.
		if (bMatched != true && bChkAutoMoveCookie != true && lShowtimeExplode.Count == 0) {
			m_iAutoMatchingCnt = 0;
			if (m_iMoveCnt <= 0 && iGameEnd == 0) {
				iGameEnd = 1;
				StartCoroutine(BM_CoProcessGameEndRemoveSpecialCookie());
			}
		}
	}

	/// <summary>
	/// The host's touch on a tile: with an item chosen it takes the item, else it turns a pipe
	/// piece.
	/// </summary>
	public void BM_TouchBlock(int iTileY, int iTileX)
	{
		if (BM_CheckDontTouch()) {
			return;
		}
		if (m_iItemState == 1) {
			BM_PressItemBlock(iTileY, iTileX);
		}
		else {
			BM_PressBlock(iTileY, iTileX);
		}
	}

	/// <summary>
	/// The host's drag of the cookie at (iTileY, iTileX) onto a neighbour. A swap that makes a
	/// match clears it and costs a move; any other swap is undone.
	/// </summary>
	public void BM_MoveCookie(int iTileY, int iTileX, int iToY, int iToX)
	{
		if (BM_CheckDontTouch() || BM_CheckScopeUserTouch(iTileY, iTileX) || BM_CheckScopeUserTouch(iToY, iToX)) {
			return;
		}
		if (Mathf.Abs(iToY - iTileY) + Mathf.Abs(iToX - iTileX) != 1) {
			return;
		}
		if (BM_IsSettledCookie(iTileY, iTileX) != true || BM_IsSettledCookie(iToY, iToX) != true) {
			return;
		}

		BM_SwapCookie(iTileY, iTileX, iToY, iToX);

		if (Check_CookieMathching(iTileY, iTileX, 2) > 0 || Check_CookieMathching(iToY, iToX, 2) > 0) {
			m_iAutoMatchingCnt = 0;
			if (BM_IsSettledCookie(iTileY, iTileX) && Check_CookieMathching(iTileY, iTileX, 2) > 0) {
				Check_CookieMathching(iTileY, iTileX, 1);
			}
			if (BM_IsSettledCookie(iToY, iToX) && Check_CookieMathching(iToY, iToX, 2) > 0) {
				Check_CookieMathching(iToY, iToX, 1);
			}
			// The cleared cells refill from the next frame on.
			bChkAutoMoveCookie = true;
			BM_SetMoveCnt(1, false, true);
			Init_CookieHint();
		}
		else {
			BM_SwapCookie(iTileY, iTileX, iToY, iToX);
		}
	}
}
