using UnityEngine;

/// <summary>
/// The in-game UI: the move, score and item stock labels, the item buy and countdown popups, and
/// the mission icons.
/// </summary>
public class BM_cUI_Ingame : MonoSingleton<BM_cUI_Ingame> {
	public UILabel lbMoveCount;
	public UILabel lbScore;
	public UILabel lbSingleItemCount;
	public UILabel lbCrossItemCount;

	public GameObject goItemBuyPopup;
	public GameObject goCountdownPopup;
	public GameObject goMissionReady;

	// Parent of the UI-layer effects and mission icons.
	public Transform trIngameEvent;
	// Where each mission's icon flies to, under trIngameEvent.
	public Vector3[] arrv3MissionSlot;

	public bool bOpenItemPopup;

	void Start()
	{
		SetItemCount(0, MonoSingleton<BM_cAppController>.Instance.sUserInfo.iSingleItem);
		SetItemCount(1, MonoSingleton<BM_cAppController>.Instance.sUserInfo.iCrossItem);
	}

	public void BM_SetLbMoveCount(int iMoveCnt)
	{
		lbMoveCount.text = iMoveCnt.ToString();
	}

	public void BM_SetLbScore(int iScore)
	{
		lbScore.text = iScore.ToString();
	}

	public void SetItemCount(int iIndex, int iCount)
	{
		if (iIndex == 0) {
			lbSingleItemCount.text = iCount.ToString();
		}
		else {
			lbCrossItemCount.text = iCount.ToString();
		}
	}

	public void OpenItemBuyPopup(int iIndex)
	{
		goItemBuyPopup.SetActive(true);
		bOpenItemPopup = true;
		MonoSingleton<BM_cAppController>.Instance.lMsgBox.Add(goItemBuyPopup);
	}

	public void CloseItemBuyPopup()
	{
		goItemBuyPopup.SetActive(false);
		MonoSingleton<BM_cAppController>.Instance.lMsgBox.Remove(goItemBuyPopup);
		bOpenItemPopup = false;
	}

	public void BM_CallCountdownPopup()
	{
		goCountdownPopup.SetActive(true);
	}

	/// <summary>
	/// Makes the icon of image iImg (an m_asprBlocks index) under trIngameEvent and gives the
	/// position of mission slot iMission as the place it flies to. bFlag is not used here.
	/// </summary>
	public GameObject TransformMissionObject(out Vector3 v3Pos, int iImg, int iMission, bool bFlag)
	{
		GameObject goIcon = new GameObject("MissionIcon");
		goIcon.transform.parent = trIngameEvent;
		goIcon.AddComponent<SpriteRenderer>().sprite = MonoSingleton<BM_cGameController>.Instance.m_asprBlocks[iImg];
		v3Pos = arrv3MissionSlot[iMission];
		return goIcon;
	}
}
