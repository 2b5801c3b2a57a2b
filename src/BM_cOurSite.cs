/*
 * Settings-screen button whose click plays the click sound and opens a fixed web address with
 * Application.OpenURL; it neither uses cConnectedUI nor changes the UI mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BM_cOurSite : BM_cButtonBase {

    void Awake()
    {
        eActivateState = BM_eWindowMode.eSETTING;

    }

    public override IEnumerator clickAction()
    {
        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);

        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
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
