/*
 * One entry in an image popup list. Start finds the BM_ImagePopup on the parent and this entry's
 * index in its lGoItems. A click, unless a message or heart-buy box is open, attaches ClickAction
 * to the popup's OnClickItem only for the duration of OnItemClick.
 */
using UnityEngine;
using System;
public class BM_cPopupListButton : MonoBehaviour
{

    private BM_ImagePopup cPopup;

    public int iPopupListNumber;
    public int iListNumber;

    void OnClick()
    {
        if (MonoSingleton<BM_cAppController>.Instance.bOpenMsgBox) return;
        if (MonoSingleton<BM_cAppController>.Instance.bOpenHeartBuyBox) return;
        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);
        cPopup.OnClickItem += ClickAction;
        cPopup.OnItemClick();
        cPopup.OnClickItem -= ClickAction;
    }

    void Start()
    {
        cPopup = transform.parent.GetComponent<BM_ImagePopup>();
        // IndexOf gives -1 when this object is missing from lGoItems, and ClickAction would then
        // store -1 as iButtonValue.
        iListNumber = cPopup.lGoItems.IndexOf(this.gameObject);
    }

    public void ClickAction()
    {
        if (MonoSingleton<BM_cAppController>.Instance.bOpenMsgBox) return;
        if (MonoSingleton<BM_cAppController>.Instance.bOpenHeartBuyBox) return;
        cPopup.iButtonValue = iListNumber;
        cPopup.goViewState.transform.Find("CondText").GetComponent<UISprite>().spriteName = this.transform.Find("SortText").GetComponent<UISprite>().spriteName;
    }

}
