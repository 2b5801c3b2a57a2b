// Stand-ins for the outside services the lobby calls, none of which can be reached here:
// IAPManager (store billing), AdMobManager (rewarded ads), google (Play Games sign-in,
// achievements, leaderboard and cloud save) and BattleManager (the PvP server's player record).
using System;
using System.IO;
using UnityEngine;

/// <summary>Billing stand-in: every purchase answers unpaid. Only a test may set bTestPaid.</summary>
public class IAPManager : MonoSingleton<IAPManager>
{
	public enum EItemType { ADFree }

	public static bool bTestPaid = false;

	public void Buy(EItemType eItem, Action<bool, string> callback)
	{
		callback(bTestPaid, eItem.ToString());
	}
}

/// <summary>Ad stand-in: one rewarded ad is ready from the start and again after each show.</summary>
public class AdMobManager : MonoSingleton<AdMobManager>
{
	public bool bRewardReady = true;

	public bool ShowReward(Action<bool> onRewarded)
	{
		if (!bRewardReady) return false;
		Debug.Log("AdMob: rewarded ad shown");
		onRewarded(true);
		return true;
	}
}

/// <summary>Play Games stand-in: signs in at Awake (unless a test sets bTestOffline); the boards
/// are only announced; the cloud slot is a file beside the save file.</summary>
public class google : MonoSingleton<google>
{
	public static bool bTestOffline = false;
	public bool bLogin;

	void Awake() { bLogin = !bTestOffline; }

	public void ShowAchievement() { Debug.Log("Play Games: achievements shown"); }
	public void ShowLeaderboard() { Debug.Log("Play Games: leaderboard shown"); }

	string strCloudSlot { get { return Path.Combine(Application.persistentDataPath, "cloud_slot.json"); } }

	public void Save()
	{
		MonoSingleton<BM_cAppController>.Instance.SaveFile();
		File.Copy(BM_cAppController.strSavePath, strCloudSlot, true);
		Debug.Log("Play Games: saved to the cloud slot");
	}

	public void Load()
	{
		if (!File.Exists(strCloudSlot)) return;
		File.Copy(strCloudSlot, BM_cAppController.strSavePath, true);
		MonoSingleton<BM_cAppController>.Instance.LoadFile();
		Debug.Log("Play Games: loaded from the cloud slot");
	}
}

/// <summary>PvP server stand-in: the local player's record.</summary>
public class BattleManager : ISingleton<BattleManager>
{
	public class BattlePlayer
	{
		public int WinCount;
		public int LoseCount;
	}

	public BattlePlayer _Player0 = new BattlePlayer();
}
