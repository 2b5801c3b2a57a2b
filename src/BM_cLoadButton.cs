/*
 * Settings-screen button that calls Load on the `google` component after the click sound. Like the
 * save, leaderboard and achievement buttons, it is disabled and greyed at creation whenever
 * `google` reports no login.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BM_cLoadButton : BM_cButtonBase {


    void Awake()
    {

        eActivateState = BM_eWindowMode.eSETTING;

        if (MonoSingleton<google>.Instance.bLogin == false)
        {
            GetComponent<BoxCollider>().enabled = false;
            foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
            {
                sprite.color = Color.gray;
            }
        }
    }

    public override IEnumerator clickAction()
    {
        

        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);

        // If no `google` object exists in the scene, the click only plays the sound.
        if (FindObjectOfType<google>() != null)
        {

            FindObjectOfType<google>().Load();
        }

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
