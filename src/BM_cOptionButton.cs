/*
 * Button that opens the settings window: a click plays the click sound, sets the UI controller's
 * mode to the eSETTING value fixed in Awake, and activates cConnectedUI in any scene.
 * OpenSettingUI therefore needs cConnectedUI assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BM_cOptionButton : BM_cButtonBase {

    void Awake()
    {
        eActivateState = BM_eWindowMode.eSETTING;
    }

    public override IEnumerator clickAction()
    {
        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);

        OpenSettingUI();
        yield return null;
    }
    public void OpenSettingUI()
    {
        MonoSingleton<BM_cUIController>.Instance.eCurrentMode = eActivateState;
        cConnectedUI.gameObject.SetActive(true);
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
