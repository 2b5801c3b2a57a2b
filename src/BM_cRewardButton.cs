/*
 * Button that asks AdMobManager to show a rewarded ad and logs when ShowReward returns false.
 * OnRewarded, passed as the callback, raises the user's gem total by 200 through BM_SetUserGem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BM_cRewardButton : BM_cButtonBase
{

    public int iItemIndex;
    void Awake()
    {

       
    }

    void Start()
    {
       

    }

    public override IEnumerator clickAction()
    {
        if (!MonoSingleton<AdMobManager>.Instance.ShowReward(OnRewarded))
        {
            Debug.Log("광고가 준비되있지 않다.");
        }
        yield return null;
    }

    public void OnRewarded(bool _success)
    {
        // Example: a user holding 1000 gems ends with 1200.
        MonoSingleton<BM_cAppController>.Instance.BM_SetUserGem(MonoSingleton<BM_cAppController>.Instance.sUserInfo.iGem + 200);

    }

    protected override void pressButton()
    {
        base.pressButton();
    }
    protected override void leaveButton()
    {
        base.leaveButton();
    }
}
