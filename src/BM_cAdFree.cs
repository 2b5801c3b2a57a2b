/*
 * Button that starts an in-app purchase of the ad-free item through IAPManager. A successful
 * purchase callback sets the user's ad-free flag, saves the user file and hides the button; a
 * failed purchase leaves all three untouched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BM_cAdFree : BM_cButtonBase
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
        MonoSingleton<IAPManager>.Instance.Buy(IAPManager.EItemType.ADFree, (_success, _itemid) =>
        {
            if (_success)
            {
                MonoSingleton<BM_cAppController>.Instance.sUserInfo.bFreeAD = true;
                MonoSingleton<BM_cAppController>.Instance.SaveFile();
                this.gameObject.SetActive(false);
            }
        });
        yield return null;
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
