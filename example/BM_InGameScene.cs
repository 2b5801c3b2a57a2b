/*
 * Builds the in-game scene in code and then drives and reads its board for the host. Build creates
 * the UI, the board root and the game controller, and uses setup lambdas to fill the controller's
 * and the UI's inspector fields with placeholder sprites, prefabs and roots. Step applies one
 * command, then usually calls Settle. Settle steps frames until Busy has been false for three
 * frames in a row. Describe turns the controller and UI state into one line, and Show adds a 9x9
 * grid built cell by cell by Cell. Every reader reaches the board through
 * MonoSingleton<BM_cGameController>.Instance.
 */
using System.Text;
using UnityEngine;
using static BM_HostScene;

/// <summary>
/// Scene "0_InGame" as Unity would load it: the board controller with its placeholder sprites,
/// prefabs, pools and roots, the in-game UI and the app's objects.
/// </summary>
public static class BM_InGameScene
{
	public static void Build()
	{
		Host.BeginScene("0_InGame");
		// Each scene gets its own set of the app and service objects, the same ones the lobby
		// builds.
		BM_LobbyScene.BM_ServiceObjects();
		Transform root = Go("UI Root", null).transform;

		GameObject goUI = Go("IngameUI", root);
		Transform trEvent = Go("IngameEvent", root).transform;
		// Add runs the setup right after AddComponent. These fields are therefore filled after the
		// component's Awake but before its Start.
		Add<BM_cUI_Ingame>(goUI, u =>
		{
			u.lbMoveCount = Label("Label_Move", goUI.transform);
			u.lbScore = Label("Label_Score", goUI.transform);
			u.lbScore.text = "0";
			u.lbSingleItemCount = Label("Label_SingleItem", goUI.transform);
			u.lbCrossItemCount = Label("Label_CrossItem", goUI.transform);
			u.goItemBuyPopup = Go("Popup_ItemBuy", goUI.transform, false);
			// The close button sits inside the buy popup and calls CloseItemBuyPopup through
			// BM_HostClick.
			CallButton("Button_ItemBuyClose", u.goItemBuyPopup.transform, u.CloseItemBuyPopup);
			u.goCountdownPopup = Go("Popup_Countdown", goUI.transform, false);
			u.goMissionReady = Go("MissionReady", goUI.transform, false);
			u.trIngameEvent = trEvent;
			u.arrv3MissionSlot = new[] { new Vector3(300f, 600f, 0f) };
		});

		// Cookies and blocks sit at (x * 74, -y * 74) under this root. Shifting it by 5 * 74 = 370
		// puts tile (row 5, column 5) at the world origin.
		Transform trBoard = Go("Board", null).transform;
		trBoard.localPosition = new Vector3(-370f, 370f, 0f);
		// The controller shows this black background for item and skill effects, so it starts
		// inactive.
		GameObject goBgBlack = Go("BgBlack", root, false);
		Add<UISprite>(goBgBlack);
		Add<TweenAlpha>(goBgBlack);
		GameObject goItemText = Go("ItemUseText", root, false);
		Label("Label_ItemUse", goItemText.transform);

		GameObject goGame = Go("GameController", null);
		// The controller's Start reads these fields, so all of them must be set before the first
		// frame.
		BM_cGameController cGame = Add<BM_cGameController>(goGame, g =>
		{
			// There are 29 cookie sprites, one per cookie kind 1 to 29, kept at index kind - 1.
			g.m_asprCookies = Sprites("Cookie_", 29);
			// The board indexes up to 297 + a slot image number. With 310 sprites, slot image
			// numbers must stay at 12 or below (297 + 12 = 309).
			g.m_asprBlocks = Sprites("Block_", 310);
			g.m_goBlocks = Prefab("Block");
			g.m_agoIngameEffect = Effects();
			g.m_opCookie.goPrefab = Prefab("Cookie");
			// The prefab carries BM_cCookie, so every pooled copy has one.
			Add<BM_cCookie>(g.m_opCookie.goPrefab);
			g.m_opCookie.trParent = trBoard;
			g.m_opIngame18Ef.goPrefab = Prefab("Effect_18");
			// The board and cookie roots are one transform, so Describe's effect and hint searches
			// under trCookieRoot also pass over the block objects.
			g.trBoardRoot = g.trCookieRoot = trBoard;
			g.trEtc = Go("Etc", trBoard).transform;
			g.trCharCam = Go("CharCam", null).transform;
			g.m_goBgBlack = goBgBlack;
			g.m_goItemUseText = goItemText;
			g.goTileGuide = Go("TileGuide", root);
		});
		for (int i = 0; i < 2; i++)
		{
			// The for-loop variable is shared by every lambda made in the loop. This copy gives
			// each button its own item index.
			int iItem = i;
			// The handler is set on the next lines because it needs goButton's own position.
			GameObject goButton = CallButton("Button_Item" + i, root, null);
			// Item 0 sits at x = -200 and item 1 at x = -50, both at y = -500.
			goButton.transform.localPosition = new Vector3(-200f + 150f * i, -500f, 0f);
			goButton.GetComponent<BM_HostClick>().m_OnClick = () => cGame.BM_BtnItem(iItem, goButton.transform.localPosition);
		}
		Host.EndScene();
	}

	static Sprite[] Sprites(string prefix, int n)
	{
		Sprite[] sprites = new Sprite[n];
		for (int i = 0; i < n; i++) sprites[i] = Sprite(prefix + i);
		return sprites;
	}

	/// <summary>A blank prefab: one SpriteRenderer.</summary>
	static GameObject Prefab(string name)
	{
		GameObject go = Host.Prefab(Go(name, null));
		Add<SpriteRenderer>(go);
		return go;
	}

	/// <summary>The effect prefabs by index: blank sprites, with the children and particle system
	/// that the code reaches into.</summary>
	static GameObject[] Effects()
	{
		// Effect prefabs are indexed 0 to 112.
		GameObject[] effects = new GameObject[113];
		for (int i = 0; i < effects.Length; i++)
		{
			effects[i] = Prefab("Effect_" + i);
			// The children the code reaches into: effect 90 gets four, effects 56 to 61 get one
			// each, and all others get none.
			int iChildren = i == 90 ? 4 : (i >= 56 && i <= 61) ? 1 : 0;
			for (int k = 0; k < iChildren; k++) Add<SpriteRenderer>(Go("Part" + k, effects[i].transform));
		}
		Add<ParticleSystem>(effects[3]);
		return effects;
	}

	static BM_cGameController Game { get { return MonoSingleton<BM_cGameController>.Instance; } }

	/// <summary>True while the board moves, explodes, flies an arrow or runs an item.</summary>
	public static bool Busy()
	{
		BM_cGameController g = Game;
		// An item state of 2 counts as busy, as does any moving cookie, queued explosion, showtime
		// or pipe turning animation.
		return g.bChkAutoMoveCookie || g.lMovingCookie.size > 0 || g.lShowtimeExplode.Count > 0 || g.bShowtimePlay || g.m_iItemState == 2 || g.m_bPuzzleTcMoveAni;
	}

	/// <summary>Steps frames until the board has been still for a few frames.</summary>
	public static void Settle()
	{
		// A busy frame resets the still count. For example, busy, still, still, busy, still,
		// still, still returns after 7 frames. The 1200-frame cap ends the wait even if the board
		// never stops.
		for (int i = 0, iStill = 0; i < 1200 && iStill < 3; i++)
		{
			Host.Frames(1);
			iStill = Busy() ? 0 : iStill + 1;
		}
	}

	public static string Step(string cmd, int[] a)
	{
		// touch and move fall through to Settle. item returns at once without settling. change
		// returns Show without settling.
		switch (cmd)
		{
			case "touch": Game.BM_TouchBlock(a[0], a[1]); break;
			case "move": Game.BM_MoveCookie(a[0], a[1], a[2], a[3]); break;
			case "item": BM_Host.Click("Button_Item" + a[0]); return Describe();
			// Play runs only while i < a[0], and the loop ends early when Play finds no swap that
			// pays.
			case "play": for (int i = 0; i < a[0] && Play(); i++) Settle(); return Describe();
			case "change":
				// The arguments are a[0] row, a[1] column and a[2] a BM_eCookieKind value; for
				// example, 22 is eRED_BOMB. The cell must hold a cookie.
				BM_cCookie c = Game.m_acCookie[a[0], a[1]];
				c.eChangeCookie = (BM_eCookieKind)a[2];
				Game.ChangeCookie(c, -1);
				return Show();
		}
		Settle();
		return Describe();
	}

	/// <summary>The player's part: makes the first swap, row by row, that a move pays for.</summary>
	static bool Play()
	{
		BM_cGameController g = Game;
		// Scans the 9x9 window from its top-left tile. At each cell it tries the neighbour below,
		// then the one to the right.
		for (int y = g.m_iStartTile2; y < g.m_iStartTile2 + 9; y++)
		{
			for (int x = g.m_iStartTile1; x < g.m_iStartTile1 + 9; x++)
			{
				foreach (int[] d in new[] { new[] { 0, 1 }, new[] { 1, 0 } })
				{
					int iMoves = g.m_iMoveCnt;
					g.BM_MoveCookie(y, x, y + d[0], x + d[1]);
					// BM_MoveCookie lowers the move count only for a swap it keeps. A refused or
					// undone swap leaves m_iMoveCnt unchanged.
					if (g.m_iMoveCnt < iMoves) return true;
				}
			}
		}
		return false;
	}

	public static string Describe()
	{
		BM_cGameController g = Game;
		BM_cUI_Ingame ui = MonoSingleton<BM_cUI_Ingame>.Instance;
		int iEffects = 0, iHint = 0;
		foreach (GameObject go in new[] { g.trCookieRoot.gameObject, ui.trIngameEvent.gameObject, g.trCharCam.gameObject })
		{
			// Effects are found by the name prefix "Effect_", which the placeholder prefabs carry.
			foreach (Transform tr in go.GetComponentsInChildren<Transform>()) if (tr.gameObject.name.StartsWith("Effect_")) iEffects++;
		}
		// BM_OcilScale pulses a hinted cookie between scale 1 and 1.15 and resets it to 1, so any
		// other x scale marks a hint.
		foreach (BM_cCookie c in g.trCookieRoot.GetComponentsInChildren<BM_cCookie>()) if (c.transform.localScale.x != 1f) iHint++;
		StringBuilder sb = new StringBuilder();
		foreach (BM_cGameController._sPuzzleRootManager r in g.m_PuzzleRootManager) sb.Append(" root:").Append(r.iPRManagerInMilk).Append(r.bPRManagerComplete ? " done" : "");
		foreach (BM_cGameController._sSlotMachineInfo i in g.m_lSlotMachineInfo) sb.Append(" slot:").Append(i.bComplete ? "won" : i.iSlotMachineAniCnt >= 0 ? "spinning" : "idle");
		// The checks run in order. A live arrow object means flying; after that, a started arrow
		// means gone; after that, a positive count means charging.
		foreach (BM_cGameController._sArrowInfo i in g.m_lArrowInfo) sb.Append(" arrow:").Append(i.goArrowObj ? "flying" : i.bStart ? "gone" : i.iArrowActiveCnt > 0 ? "charging" : "ready");
		foreach (BM_cGameController._sMirrorInfo i in g.m_lMirrorInfo) sb.Append(" mirror:").Append(i.lMirrorData.Count);
		return string.Format("moves={0} score={1} single={2} cross={3} item={4} buyPopup={5} countdown={6} gameEnd={7} queued={8} effects={9} hint={10}{11}",
			ui.lbMoveCount.text, ui.lbScore.text, ui.lbSingleItemCount.text, ui.lbCrossItemCount.text, g.m_iItemState,
			ui.goItemBuyPopup.activeSelf, ui.goCountdownPopup.activeSelf, g.iGameEnd, g.lShowtimeExplode.Count, iEffects, iHint, sb);
	}

	/// <summary>The 9x9 window, a cell a word: the cookie's colour (R O Y G B D P) and special
	/// (- line X, | line Y, * bomb, @ rainbow), then what the tile holds (#n breakable block,
	/// /n deflector, pn and qn pipe pieces on layers 2 and 3, ^ slot-reward block, o teleport pipe,
	/// S slot, A arrow, M mirror); . no cookie, x no tile.</summary>
	public static string Show()
	{
		BM_cGameController g = Game;
		StringBuilder sb = new StringBuilder(Describe());
		for (int y = g.m_iStartTile2; y < g.m_iStartTile2 + 9; y++)
		{
			// The row number is padded to two characters so rows 0 to 99 line up.
			sb.Append("\n  ").Append(y.ToString().PadLeft(2)).Append(":");
			// Cells are padded to 5 characters. For example, "Y|#3" becomes "Y|#3 ".
			for (int x = g.m_iStartTile1; x < g.m_iStartTile1 + 9; x++) sb.Append(' ').Append(Cell(g, y, x).PadRight(5));
		}
		return sb.ToString();
	}

	static string Cell(BM_cGameController g, int y, int x)
	{
		BM_cGameController._sTileInfo t = g.m_asTile[y, x];
		// A direction of 0 marks a cell with no tile.
		if (t.iD1_2 == 0) return "x";
		string s = ".";
		BM_cCookie c = g.m_acCookie[y, x];
		if (c != null)
		{
			int k = (int)c.eMyKind;
			// For k = 17: (17 - 1) % 7 = 2 gives 'Y', and 15 to 21 gives "|", so the cell reads
			// "Y|". Kind 29 alone reads "@".
			s = k == 29 ? "@" : "ROYGBDP"[(k - 1) % 7] + (k <= 7 ? "" : k <= 14 ? "-" : k <= 21 ? "|" : "*");
		}
		// Layer 2 values from 17 to 200 add nothing to the cell.
		if (t.i4B_123 >= 1 && t.i4B_123 <= 10) s += "#" + t.i4B_123;
		else if (t.i4B_123 >= 11 && t.i4B_123 <= 16) s += "/" + t.i4B_123;
		else if (t.i4B_123 > 200) s += "p" + (t.i4B_123 - 200);
		if (t.i6B_123 >= 24 && t.i6B_123 <= 26) s += "^";
		else if (t.i6B_123 > 200) s += "q" + (t.i6B_123 - 200);
		// The tile is the entrance or exit of a pipe.
		if (t.iD1_34 > 0 || t.iD1_56 > 0) s += "o";
		if (g.m_lSlotMachineInfo.Exists(i => i.ix == x && i.iy == y)) s += "S";
		if (g.m_lArrowInfo.Exists(i => i.ix == x && i.iy == y)) s += "A";
		if (g.m_lMirrorInfo.Exists(i => i.iPosx == x && i.iPosy == y)) s += "M";
		return s;
	}
}
