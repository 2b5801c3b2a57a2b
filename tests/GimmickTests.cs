/*
 * xUnit tests for the gimmicks of scene 0_InGame: pipe pieces that turn and fill roots with milk,
 * slot machines, the arrow, the mirror, the final showtime when moves run out, and the move hint.
 * Each test starts from the settled scene. It drives the game controller G directly by touching
 * tiles, killing cookies or rigging slot tables and the arrow's direction. It then steps frames
 * with Host.Frames or Settle and checks tile values, counters, sprite names and layer angles read
 * through the helpers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static BM_Host;

public class GimmickTests : BM_TestScene
{
	public GimmickTests() : base("0_InGame") { BM_InGameScene.Settle(); }

	static BM_cGameController._sPuzzleRootManager Root(int i) { return G.m_PuzzleRootManager[i]; }
	static BM_cGameController._sSlotMachineInfo Slot(int i) { return G.m_lSlotMachineInfo[i]; }
	static BM_cGameController._sArrowInfo Arrow { get { return G.m_lArrowInfo[0]; } }
	static void Kill(int y, int x) { G.DieCookie(0, G.m_acCookie[y, x], 0, 0); }

	/// <summary>The image a layer of the tile shows ("none" when hidden) and its angle.</summary>
	static string Img(int y, int x, int iLayer)
	{
		SpriteRenderer r = G.m_asBlockObj[y, x].asprrdrLayer[iLayer];
		// A hidden layer reads as "none", so its sprite is not read.
		return r.gameObject.activeSelf ? r.sprite.name : "none";
	}
	/// <summary>
	/// The rounding and % 360 fold a read-back of 359.9996 into 0, so a piece turned back to its
	/// start compares as 0.
	/// </summary>
	static int Angle(int y, int x, int iLayer) { return (int)System.Math.Round(G.m_asBlockObj[y, x].atrLayer[iLayer].localRotation.eulerAngles.z) % 360; }

	static void Touch(int y, int x) { G.BM_TouchBlock(y, x); BM_InGameScene.Settle(); }

	[Fact]
	public void Pipe_piece_turns_milk_completes_its_root_and_locks_it()
	{
		Assert.Equal((1, false, 1, false), (Root(0).iPRManagerInMilk, Root(0).bPRManagerComplete, Root(1).iPRManagerInMilk, Root(1).bPRManagerComplete));
		G.BM_TouchBlock(9, 2);
		// Five frames into the turn, the tile still holds its old values; Settle lets the turn
		// finish.
		Host.Frames(5);
		Assert.Equal((201, 202), (G.m_asTile[9, 2].i4B_123, G.m_asTile[9, 2].i6B_123));
		BM_InGameScene.Settle();
		Assert.Equal((202, 201), (G.m_asTile[9, 2].i4B_123, G.m_asTile[9, 2].i6B_123));
		Assert.Equal(("Block_21", 270, "Block_33", 0), (Img(9, 2, 2), Angle(9, 2, 2), Img(9, 2, 3), Angle(9, 2, 3)));
		Assert.Equal((3, true, 2, true), (Root(0).iPRManagerInMilk, Root(0).bPRManagerComplete, Root(1).iPRManagerInMilk, Root(1).bPRManagerComplete));
		// Once both roots are complete, (9,1) still turns to 202, but the locked piece at (9,2)
		// keeps 202 and 201.
		Touch(9, 1);
		Touch(9, 2);
		Assert.Equal((202, 202, 201), (G.m_asTile[9, 1].i4B_123, G.m_asTile[9, 2].i4B_123, G.m_asTile[9, 2].i6B_123));
	}

	[Fact]
	public void Layer_3_piece_of_an_open_root_turns_under_a_locked_layer_2_piece()
	{
		Touch(8, 2);
		Touch(9, 2);
		Assert.Equal((true, false), (Root(0).bPRManagerComplete, Root(1).bPRManagerComplete));
		Touch(9, 2);
		Assert.Equal((202, 202), (G.m_asTile[9, 2].i4B_123, G.m_asTile[9, 2].i6B_123));
	}

	[Theory]
	[InlineData(201, "202 201", 21)]
	[InlineData(203, "204 205 206 203", 22)]
	[InlineData(207, "208 209 210 207", 23)]
	[InlineData(211, "211", 24)]
	public void Pipe_pieces_turn_in_their_cycle_and_211_212_stay(int iValue, string strCycle, int iImg)
	{
		G.m_asTile[9, 1].iD4_12 = 0;
		G.m_asTile[9, 1].i4B_123 = iValue;
		// For example, with 203 the expected angle is (360 - (iNext - 203) * 90) % 360: 204 gives
		// 270, 205 gives 180, 206 gives 90 and 203 gives 0. The 211 row stays 211 and skips the
		// image check, because 24 is above 23.
		int iFirst = iImg == 21 ? 201 : iImg == 22 ? 203 : 207;
		foreach (int iNext in strCycle.Split(' ').Select(int.Parse))
		{
			Touch(9, 1);
			Assert.Equal(iNext, G.m_asTile[9, 1].i4B_123);
			if (iImg <= 23) Assert.Equal(("Block_" + iImg, (360 - (iNext - iFirst) * 90) % 360), (Img(9, 1, 2), Angle(9, 1, 2)));
		}
	}

	[Fact]
	public void Wrong_turn_stops_the_milk_of_a_complete_root()
	{
		// (9,1) is touched while (9,2) still turns, before its root completes and locks.
		G.BM_TouchBlock(9, 2);
		Host.Frames(9);
		G.BM_TouchBlock(9, 1);
		Host.Frames(12);
		// Root 0 is complete with three milk at first. It loses both once the late turn of (9,1)
		// ends, because that root had not locked yet.
		Assert.Equal((3, true), (Root(0).iPRManagerInMilk, Root(0).bPRManagerComplete));
		Host.Frames(20);
		Assert.Equal(201, G.m_asTile[9, 1].i4B_123);
		Assert.Equal((1, false), (Root(0).iPRManagerInMilk, Root(0).bPRManagerComplete));
	}

	[Fact]
	public void Game_ends_at_zero_moves_and_the_specials_left_explode()
	{
		BM_cCookie c = G.m_acCookie[9, 5];
		c.eMyKind = BM_eCookieKind.eRED_LINEX;
		G.m_iMoveCnt = 1;
		G.BM_MoveCookie(1, 3, 1, 4);
		// Each frame before the game ends checks that the special is still on (9,5) and not in
		// showtime, so it only goes off after the last move.
		for (int i = 0; i < 600 && G.iGameEnd == 0; i++) { Assert.Same(c, G.m_acCookie[9, 5]); Assert.False(c.bShowtime); Host.Frames(1); }
		Assert.Equal((1, "0", true), (G.iGameEnd, MonoSingleton<BM_cUI_Ingame>.Instance.lbMoveCount.text, c.bShowtime));
		int iScore = G.m_iScore;
		BM_InGameScene.Settle();
		Assert.True(G.m_iScore >= iScore + 6 * 60);
		// Kinds from eRED_LINEX up count as specials here, so this finds none left in rows and
		// columns 1 to 9.
		for (int y = 1; y < 10; y++)
			for (int x = 1; x < 10; x++)
				Assert.True(G.m_acCookie[y, x] == null || G.m_acCookie[y, x].eMyKind < BM_eCookieKind.eRED_LINEX);
	}

	/// <summary>Slot i's table made to alternate between entry 5 (its winning image, 304) and
	/// entry 6, so that its 15th and last step lands on entry 5 (bWin) or on entry 6.</summary>
	static void Rig(int i, bool bWin, int iGroup = 1)
	{
		BM_cGameController._sSlotMachineInfo s = Slot(i);
		s.aiImgNum = new[] { 5, 5, 5, 5, 5, 7, 1 };
		s.iSlotMachineMaxImgCnt = 7;
		s.iSlotMachineCurImgNum = bWin ? 298 : 304;
		// Slots that share this index are scored as one group, as the two tests after the next one
		// show.
		s.iSlotMachineIndex = iGroup;
		G.m_lSlotMachineInfo[i] = s;
	}

	[Fact]
	public void Slot_spins_wins_blinks_scores_once_and_flies_its_reward()
	{
		Rig(0, true);
		Rig(1, true);
		int iScore = G.m_iScore;
		Kill(7, 7);
		Kill(7, 8);
		// Both counters are still 0 straight after the kills, before any frame has run.
		Assert.Equal((0, 0), (Slot(0).iSlotMachineAniCnt, Slot(1).iSlotMachineAniCnt));
		for (int i = 0; i < 120 && !Slot(1).bComplete; i++) Host.Frames(1);
		Assert.True(Slot(0).bComplete && Slot(0).goSlotMachineEfObj.activeSelf && Slot(1).goSlotMachineEfObj.activeSelf);
		Assert.Equal("Block_304", Slot(0).goSlotMachineObj.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(iScore + 1500, G.m_iScore);
		Assert.Equal(4, G.trEtc.childCount);
		HashSet<float> alphas = new HashSet<float>();
		// The set keeps only distinct alphas, so the blink must show exactly the levels 0, 0.5 and
		// 1 over these 60 frames.
		for (int i = 0; i < 60; i++) { Host.Frames(1); alphas.Add(Slot(0).goSlotMachineEfObj.GetComponent<SpriteRenderer>().color.a); }
		Assert.Equal(new HashSet<float> { 0f, 0.5f, 1f }, alphas);
		Host.Frames(20);
		// The score is still 1500 above the start after the rewards land, so the group scored
		// once, and the four objects under trEtc are gone.
		Assert.Equal((iScore + 1500, 0), (G.m_iScore, G.trEtc.childCount));
		Assert.Equal((0, "none"), (G.m_asTile[2, 8].i6B_123, Img(2, 8, 3)));
		Assert.Equal((26, 1, "Block_45"), (G.m_asTile[2, 2].i6B_123, G.m_asTile[2, 2].i6B_45, Img(2, 2, 3)));
	}

	[Fact]
	public void Slot_group_with_an_incomplete_slot_does_not_score()
	{
		Rig(0, true);
		Rig(1, false);
		int iScore = G.m_iScore;
		Kill(7, 7);
		Kill(7, 8);
		Host.Frames(120);
		Assert.Equal((true, false, -1), (Slot(0).bComplete, Slot(1).bComplete, Slot(1).iSlotMachineAniCnt));
		// The losing slot ends at -1, and the reward tile (2,8) keeps the 24 that the winning test
		// sees cleared to 0.
		Assert.Equal((iScore, 0, 24), (G.m_iScore, G.trEtc.childCount, G.m_asTile[2, 8].i6B_123));
	}

	[Fact]
	public void Completed_slot_group_is_not_awarded_again_when_another_completes()
	{
		Rig(0, true);
		Rig(1, true, 2);
		G.m_iSlotMachineMaxIdxCnt = 2;
		int iScore = G.m_iScore;
		Kill(7, 7);
		Host.Frames(120);
		Assert.Equal((true, iScore + 1500), (Slot(0).bComplete, G.m_iScore));
		// Gives back the 24 that the first reward cleared from (2,8), so that the second group has
		// a target of its own.
		G.m_asTile[2, 8].i6B_123 = 24;
		Kill(7, 8);
		for (int i = 0; i < 120 && !Slot(1).bComplete; i++) Host.Frames(1);
		// Only the second group's 1500 is added, giving 3000 in all; the first group is not paid
		// again.
		Assert.Equal((iScore + 3000, 1), (G.m_iScore, G.trEtc.childCount));
	}

	/// <summary>Steps until no arrow charges or flies; returns the tiles the arrow handled, in
	/// order, as "y,x".</summary>
	static List<string> Fly()
	{
		List<string> lTiles = new List<string>();
		for (int i = 0; i < 600 && (Arrow.iArrowActiveCnt > 0 || Arrow.goArrowObj); i++)
		{
			Host.Frames(1);
			string s = Arrow.iTary + "," + Arrow.iTarx;
			// A tile is added only when the target changes, and a negative column is skipped, so a
			// tile that stays the target for many frames appears once.
			if (Arrow.iTarx >= 0 && (lTiles.Count == 0 || lTiles[lTiles.Count - 1] != s)) lTiles.Add(s);
		}
		Host.Frames(1);
		return lTiles;
	}

	[Fact]
	public void Arrow_charges_fires_through_the_pipe_and_stops_at_the_block()
	{
		Kill(1, 5);
		Assert.Equal(1, Arrow.iArrowActiveCnt);
		Host.Frames(20);
		Assert.True(Arrow.goArrowObj && Arrow.bStart);
		Assert.Equal((true, 14, "none"), (G.bShowtimePlay, G.iShowtimeType, Img(1, 5, 3)));
		List<string> lTiles = Fly();
		Assert.Equal("1,5 2,5 3,5 4,5 5,5 6,5 7,5 8,5".Split(' '), lTiles);
		Assert.Equal((5, 5, 1), (Arrow.iy, Arrow.ix, Arrow.iArrowDir));
		// (8,5) holds 2 when the arrow does not reach it, as the breakable-block test shows, so
		// here one hit takes it to 1.
		Assert.Equal((1, "Block_1"), (G.m_asTile[8, 5].i4B_123, Img(8, 5, 2)));
		Assert.Equal((false, 0), (G.bShowtimePlay, G.iShowtimeType));
	}

	/// <summary>The arrow made to fly right-down, a deflector put on (3,7) in its path, and the
	/// arrow charged.</summary>
	static void Deflect(int iDeflector)
	{
		BM_cGameController._sArrowInfo a = Arrow;
		// Direction 6 is taken as right-down here, per the summary above.
		a.iArrowDir = 6;
		G.m_lArrowInfo[0] = a;
		G.m_asTile[3, 7].i4B_123 = iDeflector;
		Kill(1, 5);
	}

	[Theory]
	[InlineData(12, 8, 1, 1)]
	[InlineData(11, 5, -1, -1)]
	public void Arrow_turns_on_a_deflector_toward_a_point_from_the_turn_tile(int iDeflector, int iNewDir, int iDx, int iDy)
	{
		Deflect(iDeflector);
		for (int i = 0; i < 100 && Arrow.iArrowDir == 6; i++) Host.Frames(1);
		Assert.Equal((iNewDir, 3, 7), (Arrow.iArrowDir, Arrow.iTary, Arrow.iTarx));
		Vector3 v3To = Arrow.goArrowObj.GetComponent<TweenPosition>().to;
		// With deflector 12 the expected point is (518 + 1332, -222 + 1332) = (1850, 1110); with
		// 11 it is (518 - 1332, -222 - 1332) = (-814, -1554).
		Assert.Equal((7 * 74 + iDx * 1332f, -3 * 74 + iDy * 1332f), (v3To.x, v3To.y));
	}

	[Fact]
	public void Arrow_breaks_the_blocks_it_passes_and_stops_at_a_breakable_block()
	{
		G.m_asTile[2, 5].i6B_123 = 24;
		G.m_asTile[3, 5].i4B_123 = 1;
		Kill(1, 5);
		Assert.Equal("1,5 2,5 3,5".Split(' '), Fly());
		// Both blocks on the path are cleared and (8,5), beyond the stop, keeps 2.
		Assert.Equal((0, 0, 2), (G.m_asTile[2, 5].i6B_123, G.m_asTile[3, 5].i4B_123, G.m_asTile[8, 5].i4B_123));
		Assert.Equal((1, 5, false), (Arrow.iy, Arrow.ix, G.bShowtimePlay));
	}

	[Fact]
	public void Mirror_records_a_cookie_cleared_in_line_and_shows_it_flying()
	{
		// The sprite is read before the kill, to check that the flying copy shows the cookie that
		// was cleared.
		Sprite spr = G.m_acCookie[5, 2].sprrdrCookie.sprite;
		Kill(4, 3);
		Kill(5, 2);
		BM_cGameController._sMirrorData d = Assert.Single(G.m_lMirrorInfo[0].lMirrorData);
		Assert.Equal((5, 2, 5, 4), (d.iSely, d.iSelx, d.iTary, d.iTarx));
		GameObject go = Host.Find("MirrorShow");
		Assert.Same(spr, go.GetComponent<SpriteRenderer>().sprite);
		Host.Frames(15);
		// With tiles 74 units apart, 149 to 221 lies strictly between columns 2 and 3, so the copy
		// is caught mid-flight.
		Assert.InRange(go.transform.localPosition.x, 2 * 74 + 1, 3 * 74 - 1);
		Host.Frames(30);
		Assert.Null(Host.Find("MirrorShow"));
	}

	[Fact]
	public void Mirror_records_a_tile_once()
	{
		Kill(5, 2);
		BM_InGameScene.Settle();
		Host.Frames(40);
		// The tile cleared a second time adds no record and shows no flying copy.
		Kill(5, 2);
		Assert.Single(G.m_lMirrorInfo[0].lMirrorData, d => d.iSely == 5 && d.iSelx == 2);
		Assert.Null(Host.Find("MirrorShow"));
	}

	static List<BM_cCookie> Hinted()
	{
		// A cookie counts as hinted while it carries an enabled TweenScale.
		return G.trCookieRoot.GetComponentsInChildren<BM_cCookie>().Where(c => c.GetComponent<TweenScale>() && c.GetComponent<TweenScale>().enabled).ToList();
	}

	[Fact]
	public void Hint_shows_a_swap_after_300_idle_frames_and_a_move_clears_it()
	{
		// The idle counter has already advanced during Settle, so this stops exactly at 299 idle
		// frames.
		Host.Frames(299 - G.iCheckHintCnt);
		Assert.Empty(Hinted());
		Host.Frames(1);
		List<BM_cCookie> lHint = Hinted();
		Assert.InRange(lHint.Count, 3, 5);
		// ((int)kind - 1) % 7 maps kinds 1 and 8 to 0, so all hinted cookies share one value.
		Assert.Single(lHint.Select(c => ((int)c.eMyKind - 1) % 7).Distinct());
		Host.Frames(10);
		Assert.Contains(lHint, c => c.transform.localScale.x > 1f);
		G.BM_MoveCookie(1, 3, 1, 4);
		Assert.Empty(Hinted());
		// The move disables every tween and sets each hinted cookie back to scale 1.
		Assert.All(lHint, c => Assert.Equal(1f, c.transform.localScale.x));
	}
}
