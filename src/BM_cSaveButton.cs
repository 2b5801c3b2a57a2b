/*
 * Settings-screen button that calls Save on the `google` component when clicked, logging a debug
 * line before the click sound. As with the load button, a missing login at Awake disables the
 * collider and greys the child sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BM_cSaveButton : BM_cButtonBase {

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
        Debug.Log("save1");

        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);
        if (FindObjectOfType<google>() != null)
        {
            FindObjectOfType<google>().Save();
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
