/*
 * Exercises the in-game scene through the shared G, UI, App and Host handles. Each test starts
 * from "0_InGame" with the board at rest. It may repaint the 9x9 window with Board, then drive
 * swaps, cookie deaths, items and effects, and check the grid, counters and labels. At, Kind and
 * Board work on G.m_acCookie directly, so an assertion sees the grid right after each call. Settle
 * is called wherever a test needs the board at rest before checking or moving again, and
 * StepUntilExploded bounds the wait on queued explosions.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static BM_Host;

public class InGameTests : BM_TestScene
{
	/// <summary>
	/// xUnit builds a new instance for every test, so settling here means every test begins on a
	/// board that has been allowed to come to rest.
	/// </summary>
	public InGameTests() : base("0_InGame") { BM_InGameScene.Settle(); }

	/// <summary>
	/// The grid is indexed row first, [y, x]. Kind maps an empty cell to 0, so 0 counts as "no
	/// cookie" in the counts below.
	/// </summary>
	static BM_cCookie At(int y, int x) { return G.m_acCookie[y, x]; }
	static int Kind(int y, int x) { return At(y, x) == null ? 0 : (int)At(y, x).eMyKind; }

	/// <summary>A window with no match (colours 1-6, none alike in line), then pink (7) at the
	/// cells given as "y,x y,x ...", or the kind k at a cell given as "y,x,k".</summary>
	static void Board(string strPink = "")
	{
		// Kind is 1 + (x + 2y) % 6, so (1,1) gives 4, (1,2) gives 5 and (2,1) gives 6. A step
		// along a row adds 1 mod 6 and a step down a column adds 2 mod 6, so no three cells in a
		// line share a colour. Null cells are skipped.
		for (int y = 1; y < 10; y++)
			for (int x = 1; x < 10; x++)
				if (At(y, x) != null) At(y, x).eMyKind = (BM_eCookieKind)(1 + (x + 2 * y) % 6);
		// RemoveEmptyEntries makes the default "" yield no cells, so Board() only repaints.
		foreach (string cell in strPink.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			int[] yx = Array.ConvertAll(cell.Split(','), int.Parse);
			// A third number is cast straight to the enum, so "4,3,21" gives kind 21 at (4,3).
			At(yx[0], yx[1]).eMyKind = yx.Length > 2 ? (BM_eCookieKind)yx[2] : BM_eCookieKind.ePINK;
		}
	}

	static void StepUntilExploded()
	{
		// Stops as soon as the explode queue is empty, or after 60 frames so a stuck queue cannot
		// hang the test. Callers assert the outcome themselves.
		for (int i = 0; i < 60 && (G.lShowtimeExplode.Count > 0); i++) Host.Frames(1);
	}

	[Fact]
	public void Start_loads_the_map_shows_board_and_runs_the_loops()
	{
		Assert.Equal((11, 11, 1, 1), (G.m_iMapSizeW, G.m_iMapSizeH, G.m_iStartTile1, G.m_iStartTile2));
		Assert.Equal("20", UI.lbMoveCount.text);
		Assert.Equal("Block_0", G.m_asBlockObj[1, 1].asprrdrLayer[0].sprite.name);
		Assert.Equal("Block_21", G.m_asBlockObj[9, 1].asprrdrLayer[2].sprite.name);
		Assert.Equal(270f, G.m_asBlockObj[9, 1].atrLayer[2].localRotation.eulerAngles.z, 1);
		Assert.Equal(BM_eCookieKind.eBLUE, At(1, 1).eMyKind);
		Assert.Equal("Cookie_4", At(1, 1).sprrdrCookie.sprite.name);
		// Killing (1,1) and settling must refill it, so the cell does not stay empty once the
		// board has settled.
		G.DieCookie(0, At(1, 1), 1, 1);
		BM_InGameScene.Settle();
		Assert.NotNull(At(1, 1));
	}

	[Fact]
	public void Touch_is_refused_while_busy_out_of_moves_or_outside_the_window()
	{
		Board("3,1 3,2 4,3");
		BM_cCookie c = At(1, 1);
		Action[] refuse = {
			() => App.lMsgBox.Add(new GameObject("MsgBox")), () => G.m_iItemState = 2,
			() => G.lMovingCookie.Add(c), () => G.bShowtimeMatching = true, () => G.bPlayGame = false,
			() => G.bChkAutoMoveCookie = true, () => G.m_iMoveCnt = 0, () => { G.m_bTimeAttack = true; G.m_fConceptTime = 0f; },
			() => G.m_bPlayStartDontTouch = true,
		};
		foreach (Action set in refuse)
		{
			set();
			G.BM_MoveCookie(4, 3, 3, 3);
			// A pink still at (4,3) shows the swap was refused.
			Assert.Equal(BM_eCookieKind.ePINK, At(4, 3).eMyKind);
			// Every blocker is reset after each case, so only one is active at a time.
			App.lMsgBox.Clear(); G.m_iItemState = 0; G.lMovingCookie.Remove(c); G.bShowtimeMatching = false; G.bPlayGame = true;
			G.bChkAutoMoveCookie = false; G.m_iMoveCnt = 20; G.m_bTimeAttack = false; G.m_bPlayStartDontTouch = false;
		}
		// Row 0 lies outside the 1..9 window, so this swap must be refused.
		G.BM_MoveCookie(1, 1, 0, 1);
		Assert.Same(c, At(1, 1));
		// With no blockers left, the same matching swap goes through and takes one move, 20 to 19.
		G.BM_MoveCookie(4, 3, 3, 3);
		Assert.Equal(19, G.m_iMoveCnt);
	}

	[Fact]
	public void Swap_that_matches_clears_costs_a_move_and_refills()
	{
		G.BM_MoveCookie(1, 3, 1, 4);
		Assert.Equal(19, G.m_iMoveCnt);
		// The matched cell is empty straight after the call; the refill and the labels only catch
		// up after Settle.
		Assert.Null(At(2, 4));
		BM_InGameScene.Settle();
		Assert.Equal("19", UI.lbMoveCount.text);
		Assert.Equal("180", UI.lbScore.text);
		Assert.NotNull(At(1, 4));
	}

	[Fact]
	public void Swap_without_a_match_is_undone()
	{
		// These neighbours form no match on the loaded map. The swap is reversed within the call,
		// leaving both cookies in place and the move count at 20.
		BM_cCookie a = At(5, 1), b = At(5, 2);
		G.BM_MoveCookie(5, 1, 5, 2);
		Assert.Same(a, At(5, 1));
		Assert.Same(b, At(5, 2));
		Assert.Equal((5, 1), (a.iRow, a.iCol));
		Assert.Equal(20, G.m_iMoveCnt);
	}

	/// <summary>
	/// Each row gives the pinks, the cell moved into (3,3), and the expected special kind. Row 2
	/// makes four in row 3, row 3 makes four in column 3, row 4 makes an L through (3,3), and row 5
	/// makes five in a row. In row 1 the moved cookie has kind 21, and 0 means no special may
	/// appear.
	/// </summary>
	[Theory]
	[InlineData("3,1 3,2 3,4 4,3,21", 4, 3, 0)]
	[InlineData("3,1 3,2 3,4 4,3", 4, 3, (int)BM_eCookieKind.ePINK_LINEX)]
	[InlineData("1,3 2,3 4,3 3,4", 3, 4, (int)BM_eCookieKind.ePINK_LINEY)]
	[InlineData("3,1 3,2 4,3 5,3 3,4", 3, 4, (int)BM_eCookieKind.ePINK_BOMB)]
	[InlineData("3,1 3,2 3,4 3,5 4,3", 4, 3, (int)BM_eCookieKind.eRAINBOW)]
	public void Match_shape_makes_its_special(string strPink, int iFromY, int iFromX, int iSpecial)
	{
		Board(strPink);
		G.BM_MoveCookie(iFromY, iFromX, 3, 3);
		StepUntilExploded();
		int[] kinds = Enumerable.Range(1, 9).SelectMany(y => Enumerable.Range(1, 9).Select(x => Kind(y, x))).ToArray();
		// Kinds 8 and above are counted as specials. Exactly one must exist, or none when iSpecial
		// is 0.
		Assert.Equal(iSpecial == 0 ? 0 : 1, kinds.Count(k => k >= 8));
		Assert.DoesNotContain((int)BM_eCookieKind.ePINK, kinds);
		if (iSpecial != 0) Assert.Contains(iSpecial, kinds);
	}

	[Fact]
	public void Cookies_fall_through_the_pipe_diagonally_and_from_spawns_and_chain()
	{
		BM_cCookie cAbovePipe = At(3, 5);
		// The first part checks that the cookie from (3,5) ends up at (6,5), that (4,5) stays
		// empty, and that 74 window cells are filled after settling.
		G.DieCookie(0, At(6, 5), 1, 1);
		G.DieCookie(0, At(9, 5), 1, 1);
		BM_InGameScene.Settle();
		Assert.Same(cAbovePipe, At(6, 5));
		Assert.NotNull(At(9, 5));
		Assert.Null(At(4, 5));
		Assert.Equal(9 * 9 - 7, Enumerable.Range(1, 9).Sum(y => Enumerable.Range(1, 9).Count(x => At(y, x) != null)));

		// Killing (4,4) and (5,4) drops the pink from (3,4) into (5,4). That completes
		// (5,2)-(5,4), so the chain must clear every pink in row 5.
		Board("5,2 5,3 3,4");
		G.DieCookie(0, At(4, 4), 1, 1);
		G.DieCookie(0, At(5, 4), 1, 1);
		BM_InGameScene.Settle();
		Assert.DoesNotContain(Enumerable.Range(1, 9), x => Kind(5, x) == (int)BM_eCookieKind.ePINK);
	}

	[Theory]
	[InlineData(BM_eCookieKind.eRED_LINEX, "3,1 3,9")]
	[InlineData(BM_eCookieKind.eRED_LINEY, "1,3 9,3")]
	[InlineData(BM_eCookieKind.eRED_BOMB, "2,2 4,4")]
	public void Special_explodes_its_reach(BM_eCookieKind eKind, string strCorners)
	{
		Board();
		At(3, 3).eMyKind = eKind;
		G.DieCookie(0, At(3, 3), 1, 1);
		Assert.Single(G.lShowtimeExplode);
		StepUntilExploded();
		// Parses "y,x y,x" into the two corners of a rectangle. Each cell inside must be empty or
		// have a tile with i6B_123 above 0.
		int[][] c = strCorners.Split(' ').Select(s => Array.ConvertAll(s.Split(','), int.Parse)).ToArray();
		for (int y = c[0][0]; y <= c[1][0]; y++)
			for (int x = c[0][1]; x <= c[1][1]; x++)
				Assert.True(At(y, x) == null || G.m_asTile[y, x].i6B_123 > 0, y + "," + x);
	}

	[Fact]
	public void Rainbow_clears_one_colour_and_specials_chain_in_board_order()
	{
		Board();
		At(3, 3).eMyKind = BM_eCookieKind.eRAINBOW;
		G.DieCookie(0, At(3, 3), 1, 1);
		StepUntilExploded();
		// Counts the colours 1..6 that appear nowhere in the window. The rainbow must remove
		// exactly one.
		Assert.Equal(1, Enumerable.Range(1, 6).Count(k => !Enumerable.Range(1, 9).Any(y => Enumerable.Range(1, 9).Any(x => Kind(y, x) == k))));
		BM_InGameScene.Settle();

		Board();
		At(6, 2).eMyKind = BM_eCookieKind.eRED_LINEX;
		At(6, 7).eMyKind = BM_eCookieKind.eRED_LINEY;
		At(2, 4).eMyKind = BM_eCookieKind.eRED_BOMB;
		G.DieCookie(0, At(6, 2), 1, 1);
		G.DieCookie(0, At(2, 4), 1, 1);
		// The queue is read in row order, 2 then 6, even though (6,2) was killed first.
		Assert.Equal(new[] { 2, 6 }, G.lShowtimeExplode.Select(e => e.iIdxY));
		StepUntilExploded();
		Assert.Empty(G.lShowtimeExplode);
		// (1,7) is only reachable through the LINEY at (6,7), which lies in row 6, the reach of
		// the LINEX at (6,2), so its emptiness shows the chain.
		Assert.Null(At(1, 7));
		// One more frame after the queue empties must end the matching showtime.
		Host.Frames(1);
		Assert.False(G.bShowtimeMatching);
	}

	[Fact]
	public void Item_selects_cancels_or_opens_the_buy_popup()
	{
		// With no single items, Item0 opens the buy popup instead of selecting. A touch at that
		// point changes no state, item count or score.
		Click("Button_Item0");
		Assert.True(UI.goItemBuyPopup.activeSelf);
		Click("Button_Item0");
		G.BM_TouchBlock(4, 2);
		Assert.Equal((0, 0, 0), (G.m_iItemState, App.sUserInfo.iSingleItem, G.m_iScore));
		Click("Button_ItemBuyClose");
		Assert.False(UI.goItemBuyPopup.activeSelf);
		Click("Button_Item0");
		Assert.True(UI.goItemBuyPopup.activeSelf);
		Click("Button_ItemBuyClose");
		// With one item owned, Item0 enters state 1 with the black backdrop and prompt. Item1 does
		// not switch state, and Item0 again cancels.
		App.sUserInfo.iSingleItem = 1;
		Click("Button_Item0");
		Assert.Equal(1, G.m_iItemState);
		Assert.True(G.m_goBgBlack.activeSelf);
		Assert.Equal(App.GetLangString(40), G.m_goItemUseText.GetComponentsInChildren<UILabel>()[0].text);
		Click("Button_Item1");
		Assert.Equal(1, G.m_iItemState);
		Click("Button_Item0");
		Assert.Equal(0, G.m_iItemState);
		Assert.False(G.m_goBgBlack.activeSelf || G.m_goItemUseText.activeSelf);
	}

	[Fact]
	public void Single_item_breaks_a_cookie_or_the_block_over_it()
	{
		App.sUserInfo.iSingleItem = 2;
		G.BM_MoveCookie(2, 4, 1, 4);
		BM_InGameScene.Settle();
		Assert.Equal(540, G.m_iScore);
		Click("Button_Item0");
		// The count label drops at once. From the next frame touches are blocked until the break
		// settles, adding 260 to the score.
		G.BM_TouchBlock(6, 1);
		Assert.Equal("1", UI.lbSingleItemCount.text);
		Host.Frames(1);
		Assert.True(G.BM_CheckDontTouch());
		BM_InGameScene.Settle();
		Assert.Equal(0, G.m_iItemState);
		Assert.False(G.BM_CheckDontTouch());
		Assert.Equal(540 + 260, G.m_iScore);

		Click("Button_Item0");
		// Touching (2,8) breaks the block layer there to 0 and uses the last item.
		G.BM_TouchBlock(2, 8);
		BM_InGameScene.Settle();
		Assert.Equal(0, G.m_asTile[2, 8].i6B_123);
		Assert.Equal(0, App.sUserInfo.iSingleItem);
	}

	[Fact]
	public void Cross_item_clears_the_row_and_the_column()
	{
		Board();
		App.sUserInfo.iCrossItem = 1;
		Click("Button_Item1");
		G.BM_TouchBlock(3, 4);
		Assert.Equal("0", UI.lbCrossItemCount.text);
		// Waits up to 120 frames for the item state to return to 0.
		for (int i = 0; i < 120 && G.m_iItemState != 0; i++) Host.Frames(1);
		Assert.All(Enumerable.Range(1, 9), x => Assert.Null(At(3, x)));
		// In column 4, only cells whose tile has i4B_123 of 0 must be empty.
		Assert.All(Enumerable.Range(1, 9).Where(y => G.m_asTile[y, 4].i4B_123 == 0), y => Assert.Null(At(y, 4)));
		Assert.Equal(0, G.m_iItemState);
	}

	[Fact]
	public void Countdown_shows_at_exactly_five_moves()
	{
		Board("3,1 3,2 4,3 6,1 6,2 7,3");
		// Two prepared matches take the count from 7 to 6 with no popup, then to 5, which shows
		// it.
		G.m_iMoveCnt = 7;
		G.BM_MoveCookie(4, 3, 3, 3);
		Assert.Equal("6", UI.lbMoveCount.text);
		Assert.False(UI.goCountdownPopup.activeSelf);
		BM_InGameScene.Settle();
		G.BM_MoveCookie(7, 3, 6, 3);
		Assert.Equal("5", UI.lbMoveCount.text);
		Assert.True(UI.goCountdownPopup.activeSelf);
	}

	[Fact]
	public void Effects_spawn_at_their_place_and_layer_and_go_after_their_time()
	{
		// Effect 87 goes under trCookieRoot on layer 10 at the given local position. Effect 93
		// goes under trIngameEvent on layer 5 and becomes m_goItemSelEf. After 40 frames 87 is
		// gone and 93 remains, while 42 is tracked in m_lIngameObj.
		G.StartCoroutine(G.BM_CoStartInGameEf(87, null, -1, -1, 148, -222, 0f, 0f));
		G.StartCoroutine(G.BM_CoStartInGameEf(93, null, -1, -1, 50, 60, 0f, 0f));
		G.StartCoroutine(G.BM_CoStartInGameEf(42, null, -1, -1, 74, -74, 0f, 0f));
		GameObject go87 = Host.Find("Effect_87(Clone)");
		Assert.Equal((G.trCookieRoot, 10, 148f, -222f), (go87.transform.parent, go87.layer, go87.transform.localPosition.x, go87.transform.localPosition.y));
		GameObject go93 = Host.Find("Effect_93(Clone)");
		Assert.Equal((UI.trIngameEvent, 5), (go93.transform.parent, go93.layer));
		Assert.Same(go93, G.m_goItemSelEf);
		Host.Frames(40);
		Assert.Null(Host.Find("Effect_87(Clone)"));
		Assert.NotNull(Host.Find("Effect_93(Clone)"));
		Assert.Contains(Host.Find("Effect_42(Clone)"), G.m_lIngameObj);
	}

	[Fact]
	public void Colour_change_turns_a_cookie_into_its_change_kind()
	{
		At(3, 3).eChangeCookie = BM_eCookieKind.eGREEN_BOMB;
		// ChangeColorCookie takes the kind from eChangeCookie, updates the sprite and sets
		// iMatching to 2. ChangeCookie also flags bShowtime and stores the index passed in as
		// iRainbowShowListIdx.
		G.ChangeColorCookie(3, 3, 0);
		Assert.Equal((BM_eCookieKind.eGREEN_BOMB, "Cookie_24", 2), (At(3, 3).eMyKind, At(3, 3).sprrdrCookie.sprite.name, At(3, 3).iMatching));
		At(4, 4).eChangeCookie = BM_eCookieKind.ePINK;
		G.ChangeCookie(At(4, 4), 3);
		Assert.Equal((BM_eCookieKind.ePINK, "Cookie_6", true, 3), (At(4, 4).eMyKind, At(4, 4).sprrdrCookie.sprite.name, At(4, 4).bShowtime, At(4, 4).iRainbowShowListIdx));
	}
}
