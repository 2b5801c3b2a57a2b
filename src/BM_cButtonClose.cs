/*
 * Close button whose click plays the shared click sound and starts the connected window's
 * closeWindow coroutine; with no cConnectedUI assigned it does nothing, not even the sound.
 */
using UnityEngine;
using System.Collections;

public class BM_cButtonClose : BM_cButtonBase {

	public override IEnumerator clickAction()
	{
        if (cConnectedUI != null)
        {
            MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);
            StartCoroutine(cConnectedUI.closeWindow());
        }
        yield break;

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
