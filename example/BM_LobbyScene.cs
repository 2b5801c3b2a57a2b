/*
 * Builds the lobby scene in code: the service objects, a modal background, the shop, menu and
 * setting windows with their close buttons, the lobby buttons, the mode switch, the sort popup,
 * the PvP card and the daily reward popup. Each script's inspector fields are linked to the
 * objects made here. Several steps find objects again by name through Host.Find, so those names
 * act as keys. Button_Option's setup needs Window_Setting by name, and Describe reads its labels
 * and windows by name. FlyGem adds a gem under "UI Root".
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;
using static BM_HostScene;

/// <summary>
/// Scene "0_Lobby" as Unity would load it: the services, the UI controller and every lobby script
/// of src/ on its objects, with their inspector values.
/// </summary>
public static class BM_LobbyScene
{
	public static void Build()
	{
		Host.BeginScene("0_Lobby");
		// These come first because FindObjectOfType below needs the app controller to exist.
		BM_ServiceObjects();
		Transform root = Go("UI Root", null).transform;

		GameObject goModal = Go("ModalBG", root);
		Add<UISprite>(goModal);
		// The tween fades from 0 to 0.6 alpha in 0.3 s and is left disabled until something plays
		// it.
		Add<TweenAlpha>(goModal, t => { t.from = 0f; t.to = 0.6f; t.duration = 0.3f; t.enabled = false; });

		// Window creates each window inactive, so every window starts closed and has a UI_Close
		// clip on its own object.
		BM_cUIBase cShop = Window<BM_cUIBase>("Window_Shop", root);
		Button<BM_cButtonClose>("Button_ShopClose", cShop.transform, b => b.cConnectedUI = cShop);
		BM_cUIBase cMenu = Window<BM_cUIBase>("Window_Menu", root);
		Button<BM_cButtonClose>("Button_MenuClose", cMenu.transform, b => b.cConnectedUI = cMenu);
		// The setting window is built before Button_Option, whose setup finds "Window_Setting" by
		// name.
		BM_SettingWindow(root);

		Add<BM_cUIController>(Go("UIController", null), c => { c.goModalBG = goModal; c.cShopUI = cShop; });
		Object.FindObjectOfType<BM_cAppController>().cShopUI = cShop;

		Transform lobby = Go("Lobby", root).transform;
		// This button opens the menu window in eSETTING mode.
		Button<BM_cButtonBase>("Button_Menu", lobby, b => { b.cConnectedUI = cMenu; b.eActivateState = BM_eWindowMode.eSETTING; });
		Button<BM_cOptionButton>("Button_Option", lobby, b => b.cConnectedUI = Host.Find("Window_Setting").GetComponent<BM_cUIBase>());
		// Describe reads the cash shown on this label by the name "Label_Cash".
		Button<BM_cShopWndOpenButton>("Button_Shop", lobby, b => b._CashLabel = Label("Label_Cash", b.transform));
		Button<BM_cAdFree>("Button_AdFree", lobby);
		Button<BM_cRewardButton>("Button_Reward", lobby);
		BM_Switch(lobby);
		BM_Popup(lobby);
		BM_PvpCard(root);
		BM_DayReward(root);
		Host.EndScene();
	}

	/// <summary>The app-wide and service objects every scene holds.</summary>
	public static void BM_ServiceObjects()
	{
		Add<google>(Go("google", null));
		Add<IAPManager>(Go("IAPManager", null));
		Add<AdMobManager>(Go("AdMobManager", null));
		GameObject goApp = Go("AppController", null);
		Add<AudioSource>(goApp);
		// There are 100 placeholder clips, so BM_PlaySoundEf accepts sound indices 0 to 99.
		Add<BM_cAppController>(goApp, c => c.m_aclipSound = Sounds(100));
		Add<BM_cSceneController>(Go("SceneController", null));
	}

	static void BM_SettingWindow(Transform root)
	{
		BM_cSettingUI cSetting = Window<BM_cSettingUI>("Window_Setting", root);
		Transform panel = Go("Panel", cSetting.transform).transform;
		cSetting.goPanel = panel.gameObject;
		Button<BM_cAchievement>("Button_Achievement", panel);
		Button<BM_cLeaderboard>("Button_Leaderboard", panel);
		Button<BM_cSaveButton>("Button_Save", panel);
		Button<BM_cLoadButton>("Button_Load", panel);
		Button<BM_cGooglePlusShare>("Button_Invite", panel);
		Button<BM_cOurSite>("Button_OurSite", panel);
		CallButton("Button_Help", panel, cSetting.BTN_HELPSCREENOPEN);
		Button<BM_cButtonClose>("Button_SettingClose", panel, b => b.cConnectedUI = cSetting);

		// The help screen starts hidden under the setting window.
		GameObject goHelp = Go("HelpScreen", cSetting.transform, false);
		cSetting.goHelpScreen = goHelp;
		Add<BackButtonListener>(goHelp);
		UI_HelpScreen cHelp = Add<UI_HelpScreen>(goHelp, h => h.m_SettingPopup = cSetting);
		// Each public UILabel field of UI_HelpScreen gets a child label named "Label_" plus the
		// field name. Describe finds "Label_m_Story1" this way.
		foreach (System.Reflection.FieldInfo fi in typeof(UI_HelpScreen).GetFields().Where(f => f.FieldType == typeof(UILabel)))
		{
			fi.SetValue(cHelp, Label("Label_" + fi.Name, goHelp.transform));
		}
		CallButton("Button_HelpClose", goHelp.transform, cHelp.Close);
	}

	static void BM_Switch(Transform lobby)
	{
		GameObject goHome = Button<BM_cButtonBase>("Button_Home", lobby).gameObject;
		GameObject goPvp = Button<BM_cButtonBase>("Button_ToPVP", lobby).gameObject;
		foreach (GameObject go in new[] { goHome, goPvp })
		{
			// Hidden at start; each tween scales from 1 to 0 in 0.2 s and stays disabled until
			// played.
			Add<TweenScale>(go, t => { t.from = Vector3.one; t.to = Vector3.zero; t.duration = 0.2f; t.enabled = false; });
			go.SetActive(false);
		}
		GameObject goSwitch = Go("Button_Switch", lobby);
		Add<BoxCollider>(goSwitch);
		GameObject goUp = Go("Button_Move_Up", goSwitch.transform);
		// Only the up image shows at start; the down image starts inactive.
		GameObject goDown = Go("Button_Move_Down", goSwitch.transform, false);
		Anim(goUp, "Button_Ani");
		Anim(goDown, "Button_Ani");
		Add<BM_cSwitchMode>(goSwitch, s => { s.btnActive = goUp; s.btnDeactive = goDown; s.goButtonImg = goUp; s.goMoveLobby = goHome; s.goMovePVP = goPvp; });
	}

	static void BM_Popup(Transform lobby)
	{
		GameObject goView = Go("ViewState", lobby);
		// The view first shows "Sort_0", the same image as the first list item.
		Add<UISprite>(Go("CondText", goView.transform), s => s.spriteName = "Sort_0");
		GameObject goPopup = Go("Popup_Sort", lobby);
		BM_ImagePopup cPopup = Add<BM_ImagePopup>(goPopup, p => p.goViewState = goView);
		for (int i = 0; i < 3; i++)
		{
			GameObject goItem = Go("Item" + i, goPopup.transform);
			// Add runs the setup immediately, so the lambda reads i while it still holds this
			// item's index.
			Add<UISprite>(Go("SortText", goItem.transform), s => s.spriteName = "Sort_" + i);
			Add<BM_cPopupListButton>(goItem);
			cPopup.lGoItems.Add(goItem);
		}
	}

	static void BM_PvpCard(Transform root)
	{
		BM_cUIBase cMatch = Window<BM_cUIBase>("Window_Match", root);
		GameObject goDrag = Go("PVPDrag", root);
		Add<UI_Lobby_PVPDrag>(goDrag, d => d.goMatchUI = cMatch.gameObject);
		// The card sits under PVPDrag, then Scroll, then Grid, offset 100 to the right.
		GameObject goCard = Go("PVPCard", Go("Grid", Go("Scroll", goDrag.transform).transform).transform);
		goCard.transform.localPosition = new Vector3(100f, 0f, 0f);
		Anim(goCard, "Button_Ani");
		Add<DOTweenAnimation>(goCard);
		Add<UI_Lobby_PVPButton>(goCard, c => { c._WinLabel = Label("Label_Win", goCard.transform); c._LoseLabel = Label("Label_Lose", goCard.transform); });
	}

	static void BM_DayReward(Transform root)
	{
		GameObject go = Go("Popup_DayReward", root, false);
		UI_DayReward cReward = Add<UI_DayReward>(go, r =>
		{
			r.m_ItemSprite = Add<UISprite>(Go("Sprite_Item", go.transform));
			r.m_TitleLabel = Label("Label_Title", go.transform);
			r.m_ConfirmLabel = Label("Label_Confirm", go.transform);
			r.m_CountLabel = Label("Label_Count", go.transform);
			r.m_ItemSprite0 = "Item_Single";
			r.m_ItemSprite1 = "Item_Cross";
		});
		foreach (string id in new[] { "Open", "Close" })
		{
			// Two tweens, with ids Open and Close, both report to OnTweenComplete when they
			// finish.
			Add<DOTweenAnimation>(go, a => { a.id = id; a.duration = 0.3f; a.onComplete.AddListener(cReward.OnTweenComplete); });
		}
		Add<BackButtonListener>(go);
		CallButton("Button_DayRewardClose", go.transform, cReward.Close);
	}

	/// <summary>A gem under its own wrapper, flying to the target.</summary>
	public static void FlyGem(Vector3 v3Target, int iID)
	{
		// Needs "UI Root" in the scene that is open; the gem goes under its own wrapper object.
		GameObject goWrap = Go("GemWrapper", Host.Find("UI Root").transform);
		UI_FlyGem cGem = Add<UI_FlyGem>(Go("Gem", goWrap.transform));
		// A straight curve from 0 to 1 over time 0 to 1.
		cGem._MoveCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		cGem.Open(v3Target, id => Debug.Log("FlyGem: gem " + id + " arrived at " + cGem.transform.position), iID);
	}

	/// <summary>One line: the user's data and the lobby's open windows.</summary>
	public static string Describe()
	{
		BM_cAppController app = MonoSingleton<BM_cAppController>.Instance;
		string[] windows = { "Window_Menu", "Window_Setting", "Window_Shop", "Window_Match", "HelpScreen", "Popup_DayReward" };
		// A window counts as open only if it is found and active in the hierarchy, parents
		// included.
		string open = string.Join(",", windows.Where(w => Host.Find(w) != null && Host.Find(w).activeInHierarchy));
		GameObject goHome = Host.Find("Button_Home"), goCard = Host.Find("PVPCard");
		// The home button scale prints with one decimal and the card scale with two. help[0] is
		// the text of the first help label.
		return string.Format("gems={0} single={1} cross={2} freeAD={3} mode={4} open=[{5}] cash={6} sort={7}/{8} switch={9}(home {10}, scale {11:F1}) pvp=W{12}/L{13} x{14:F2} help[0]={15}",
			app.sUserInfo.iGem, app.sUserInfo.iSingleItem, app.sUserInfo.iCrossItem, app.sUserInfo.bFreeAD,
			MonoSingleton<BM_cUIController>.Instance.eCurrentMode, open, Host.Find("Label_Cash").GetComponent<UILabel>().text,
			Host.Find("Popup_Sort").GetComponent<BM_ImagePopup>().iButtonValue, Host.Find("CondText").GetComponent<UISprite>().spriteName,
			Host.Find("Button_Switch").GetComponent<BM_cSwitchMode>().bIsActivated ? "open" : "closed", goHome.activeSelf ? "shown" : "hidden", goHome.transform.localScale.x,
			goCard.transform.Find("Label_Win").GetComponent<UILabel>().text, goCard.transform.Find("Label_Lose").GetComponent<UILabel>().text, goCard.transform.localScale.x,
			Host.Find("Label_m_Story1").GetComponent<UILabel>().text);
	}
}
