/*
 * Drives the lobby scene with clicks, press messages and frame steps. It checks which windows are
 * active, the UI controller's current mode, user info and the save file. Test hooks such as
 * google.bTestOffline, IAPManager.bTestPaid and AdMobManager.bRewardReady set how platform
 * services answer, and Logged looks for lines the host recorded for those calls. Save tests read
 * strSavePath as text, so they check that a change was written, not only held in memory.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static BM_Host;

public class LobbyTests : BM_TestScene
{
	public LobbyTests() : base("0_Lobby") { }

	[Fact]
	public void Menu_button_opens_its_window_and_press_restores_scale()
	{
		// Pressing starts Button_Ani on the sprite. The test then shrinks it to 0.8, so that the
		// click restoring the scale to 1 can be seen.
		GameObject img = Host.Find("Button_Menu_UISprite");
		Host.Find("Button_Menu").SendMessage("OnPress", true);
		Assert.True(img.GetComponent<Animation>().IsPlaying("Button_Ani"));
		img.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		Click("Button_Menu");
		Assert.True(Active("Window_Menu"));
		Assert.Equal(BM_eWindowMode.eSETTING, MonoSingleton<BM_cUIController>.Instance.eCurrentMode);
		Assert.Equal(1f, img.transform.localScale.x);
	}

	[Fact]
	public void Menu_button_refused_while_busy()
	{
		// Each action sets one busy condition. OnClick is sent directly, and after two frames
		// neither the window nor the mode may have changed.
		System.Action[] busy = {
			() => Get<TweenAlpha>("ModalBG").PlayForward(),
			() => App.bLoadingScene = true,
			() => App.bOpenMsgBox = true,
			() => App.bOpenHeartBuyBox = true,
		};
		foreach (System.Action set in busy)
		{
			set();
			Host.Find("Button_Menu").SendMessage("OnClick");
			Host.Frames(2);
			Assert.False(Active("Window_Menu"));
			Assert.Equal(BM_eWindowMode.eNONE, MonoSingleton<BM_cUIController>.Instance.eCurrentMode);
			// All flags are cleared and 30 frames pass before the next case.
			App.bLoadingScene = App.bOpenMsgBox = App.bOpenHeartBuyBox = false;
			Host.Frames(30);
		}
		Click("Button_Menu");
		// With the mode forced back to eNONE, a close followed at once by a menu click must leave
		// the mode at eNONE.
		MonoSingleton<BM_cUIController>.Instance.eCurrentMode = BM_eWindowMode.eNONE;
		Host.Find("Button_MenuClose").SendMessage("OnClick");
		Host.Find("Button_Menu").SendMessage("OnClick");
		Host.Frames(2);
		Assert.Equal(BM_eWindowMode.eNONE, MonoSingleton<BM_cUIController>.Instance.eCurrentMode);
	}

	[Fact]
	public void Close_button_closes_after_its_clip_and_does_nothing_unconnected()
	{
		Click("Button_Menu");
		Host.Find("Button_MenuClose").SendMessage("OnClick");
		// The window stays active while UI_Close plays and is hidden only after later frames.
		Host.Frames(5);
		Assert.True(Get<Animation>("Window_Menu").IsPlaying("UI_Close"));
		Host.Frames(30);
		Assert.False(Active("Window_Menu"));
		Click("Button_Menu");
		// With no connected UI, the close click leaves the window open.
		Get<BM_cButtonClose>("Button_MenuClose").cConnectedUI = null;
		Click("Button_MenuClose");
		Assert.True(Active("Window_Menu"));
	}

	[Fact]
	public void Achievements_and_leaderboard_are_shown()
	{
		Click("Button_Option");
		Click("Button_Achievement");
		Assert.True(Logged("achievements shown"));
		Click("Button_Leaderboard");
		Assert.True(Logged("leaderboard shown"));
	}

	[Fact]
	public void Play_games_buttons_greyed_when_not_signed_in()
	{
		// The offline hook is set before reloading, so the new scene starts signed out. All four
		// buttons then lose their colliders and turn grey.
		google.bTestOffline = true;
		Load("0_Lobby");
		Click("Button_Option");
		foreach (string name in new[] { "Button_Achievement", "Button_Leaderboard", "Button_Save", "Button_Load" })
		{
			Assert.False(Get<BoxCollider>(name).enabled);
			Assert.Equal(Color.gray, Get<UISprite>(name + "_UISprite").color);
		}
	}

	[Fact]
	public void Cloud_save_then_load_brings_the_data_back()
	{
		// The save writes 300 into cloud_slot.json, and the reward raises gems to 500. Loading
		// brings back 300 and writes it to the local save.
		App.BM_SetUserGem(300);
		Click("Button_Option");
		Click("Button_Save");
		Assert.Contains("300", File.ReadAllText(Path.Combine(Application.persistentDataPath, "cloud_slot.json")));
		Click("Button_Reward");
		Assert.Equal(500, App.sUserInfo.iGem);
		Click("Button_Load");
		Assert.Equal(300, App.sUserInfo.iGem);
		Assert.Contains("\"iGem\":300", File.ReadAllText(BM_cAppController.strSavePath));
	}

	[Fact]
	public void Ad_free_unpaid_changes_nothing_paid_sets_flag_and_hides()
	{
		Click("Button_AdFree");
		Assert.False(App.sUserInfo.bFreeAD);
		Assert.True(Active("Button_AdFree"));
		IAPManager.bTestPaid = true;
		Click("Button_AdFree");
		Assert.True(App.sUserInfo.bFreeAD);
		Assert.False(Active("Button_AdFree"));
		Assert.Contains("\"bFreeAD\":true", File.ReadAllText(BM_cAppController.strSavePath));
	}

	[Fact]
	public void Invite_is_sent_and_its_id_logged()
	{
		Click("Button_Option");
		Click("Button_Invite");
		bool bLogged = false;
		// Polls Logged for up to about one second, since the invite line may be logged after the
		// click returns.
		for (int i = 0; i < 100 && !bLogged; i++) { bLogged = Logged("SendInvite: Invite code: "); System.Threading.Thread.Sleep(10); }
		Assert.True(bLogged);
	}

	[Fact]
	public void Option_opens_settings_and_our_site_opens_the_store_page()
	{
		Click("Button_Option");
		Assert.True(Active("Window_Setting"));
		Assert.Equal(BM_eWindowMode.eSETTING, MonoSingleton<BM_cUIController>.Instance.eCurrentMode);
		Click("Button_OurSite");
		Assert.True(Logged("OpenURL: https://play.google.com/store/apps/dev?id="));
	}

	[Fact]
	public void Popup_entry_sets_value_and_view_refused_with_message_box()
	{
		// Item2 sets the popup value to 2 and the sprite to Sort_2. With a message box open, Item1
		// leaves the value unchanged.
		Click("Item2");
		Assert.Equal(2, Get<BM_ImagePopup>("Popup_Sort").iButtonValue);
		Assert.Equal("Sort_2", Get<UISprite>("CondText").spriteName);
		App.bOpenMsgBox = true;
		Click("Item1");
		Assert.Equal(2, Get<BM_ImagePopup>("Popup_Sort").iButtonValue);
	}

	[Fact]
	public void Reward_adds_200_gems_and_none_without_an_ad()
	{
		Click("Button_Reward");
		Assert.Equal(200, App.sUserInfo.iGem);
		Assert.Contains("\"iGem\":200", File.ReadAllText(BM_cAppController.strSavePath));
		// With no reward ad ready, a second click must leave gems at 200.
		MonoSingleton<AdMobManager>.Instance.bRewardReady = false;
		Click("Button_Reward");
		Assert.Equal(200, App.sUserInfo.iGem);
	}

	[Fact]
	public void Shop_opens_and_shows_live_gems()
	{
		Click("Button_Shop");
		Assert.True(Active("Window_Shop"));
		// Changing gems with the shop open must reach Label_Cash within one frame.
		App.sUserInfo.iGem = 42;
		Host.Frames(1);
		Assert.Equal("42", Get<UILabel>("Label_Cash").text);
	}

	[Fact]
	public void Switch_slides_out_then_retracts()
	{
		// The press animates whichever move button is showing. The first click reveals Home, ToPVP
		// and Move_Down, and the second scales Home and ToPVP to zero width and brings back
		// Move_Up.
		Host.Find("Button_Switch").SendMessage("OnPress", true);
		Assert.True(Host.Find("Button_Move_Up").GetComponent<Animation>().IsPlaying("Button_Ani"));
		Click("Button_Switch");
		Assert.True(Active("Button_Home") && Active("Button_ToPVP") && Active("Button_Move_Down"));
		Host.Find("Button_Switch").SendMessage("OnPress", true);
		Assert.True(Host.Find("Button_Move_Down").GetComponent<Animation>().IsPlaying("Button_Ani"));
		Click("Button_Switch");
		Assert.Equal(0f, Host.Find("Button_Home").transform.localScale.x);
		Assert.Equal(0f, Host.Find("Button_ToPVP").transform.localScale.x);
		Assert.True(Active("Button_Move_Up"));
	}

	/// <summary>
	/// Type 0 grants one single item, type 1 one cross item and type 2 800 gems, and the count
	/// label shows the amount. After 30 frames the grant is applied and saved while the popup stays
	/// open, and Back closes it.
	/// </summary>
	[Theory]
	[InlineData(0, 1, 0, 0, "1")]
	[InlineData(1, 0, 1, 0, "1")]
	[InlineData(2, 0, 0, 800, "800")]
	public void Daily_reward_grants_saves_and_closes(int iType, int iSingle, int iCross, int iGem, string strCount)
	{
		GameObject go = Host.Find("Popup_DayReward");
		go.GetComponent<UI_DayReward>().m_ItemType = iType;
		go.SetActive(true);
		Host.Frames(30);
		Assert.True(go.activeSelf);
		Assert.Equal((iSingle, iCross, iGem), (App.sUserInfo.iSingleItem, App.sUserInfo.iCrossItem, App.sUserInfo.iGem));
		Assert.Equal(strCount, Get<UILabel>("Label_Count").text);
		Assert.Equal(App.GetLangString(9), Get<UILabel>("Label_Title").text);
		Assert.Equal(App.GetLangString(7), Get<UILabel>("Label_Confirm").text);
		Assert.Contains("\"iGem\":" + iGem, File.ReadAllText(BM_cAppController.strSavePath));
		Back();
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void Help_page_shows_its_texts_and_back_returns_to_settings()
	{
		Click("Button_Option");
		Click("Button_Help");
		UILabel[] labels = Host.Find("HelpScreen").GetComponentsInChildren<UILabel>();
		Assert.Equal(22, labels.Length);
		// The 22 labels must show language strings 12 to 33 in child order.
		Assert.Equal(Enumerable.Range(12, 22).Select(App.GetLangString), labels.Select(l => l.text));
		Back();
		Assert.False(Active("HelpScreen"));
		Assert.True(Active("Panel"));
	}

	[Fact]
	public void Pvp_card_shows_record_needs_50_gems_and_shrinks()
	{
		ISingleton<BattleManager>.Instant._Player0.WinCount = 3;
		GameObject card = Host.Find("PVPCard");
		// The card is toggled off and on so that it shows the win count set just before. It sits
		// at 0.85 scale, sends a player with too few gems to the shop, and opens matching at 50
		// gems.
		card.SetActive(false);
		card.SetActive(true);
		Assert.Equal("3", Get<UILabel>("Label_Win").text);
		Assert.Equal(0.85f, card.transform.localScale.x, 3);
		Click("PVPCard");
		Assert.True(Active("Window_Shop"));
		Assert.False(Active("Window_Match"));
		App.sUserInfo.iGem = 50;
		Click("PVPCard");
		Assert.True(Active("Window_Match"));
	}

	[Fact]
	public void Fly_gem_arrives_reports_and_destroys_its_wrapper()
	{
		// After 30 frames the gem must have logged its arrival with the given value and position,
		// and its GemWrapper must be destroyed.
		BM_LobbyScene.FlyGem(new Vector3(100f, 200f, 0f), 7);
		Host.Frames(30);
		Assert.True(Logged("FlyGem: gem 7 arrived at (100.0, 200.0, 0.0)"));
		Assert.Null(Host.Find("GemWrapper"));
	}
}
