/*
 * Settings-screen button that opens the achievements view through the `google` component. When
 * `google` reports no login at creation, it switches off its collider and tints every child sprite
 * grey, so it neither looks nor acts live.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BM_cAchievement : BM_cButtonBase {

    void Awake()
    {
        eActivateState = BM_eWindowMode.eSETTING;

        // Login is checked only here in Awake, and nothing in this class turns the collider back
        // on afterwards.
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

        if (FindObjectOfType<google>() != null)
        {
            FindObjectOfType<google>().ShowAchievement();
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
