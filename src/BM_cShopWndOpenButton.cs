/*
 * Shop button that shows the user's gem count and opens the shop. Awake fixes its mode to eSHOP,
 * Start links cConnectedUI to the UI controller's shop window in the lobby only, and a click plays
 * the sound and calls OpenShop with this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BM_cShopWndOpenButton : BM_cButtonBase{

    public int iItemIndex;  //샵안의 상품중 순번은?
    public UILabel _CashLabel;

    void Awake()
    {
        eActivateState = BM_eWindowMode.eSHOP;

    }

    void Start()
    {
        switch (MonoSingleton<BM_cAppController>.Instance.strSceneName)
        {
            case "0_Lobby":
                //로비에서는
                if (MonoSingleton<BM_cUIController>.Instance.cShopUI != null)
                {
                    cConnectedUI = MonoSingleton<BM_cUIController>.Instance.cShopUI;
                }
                break;
            case "0_InGame":
                //인게임에서는
                break;
        }
    }

    void Update()
    {
        // Rewritten every frame, so gem changes made anywhere appear without an event; _CashLabel
        // must be assigned.
        _CashLabel.text = MonoSingleton<BM_cAppController>.Instance.sUserInfo.iGem.ToString();
    }

    public override IEnumerator clickAction()
    {
        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);
        MonoSingleton<BM_cAppController>.Instance.OpenShop(this.gameObject);

        yield return null;

    }

    protected override void pressButton()
    {
        Debug.Log("pressButton");
        base.pressButton();
    }
    protected override void leaveButton()
    {
        base.leaveButton();
    }
}
