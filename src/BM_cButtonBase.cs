/*
 * Base for clickable UI buttons. OnClick drops clicks while the lobby modal fade, a scene load or
 * the connected window's animation is running, and otherwise starts the virtual clickAction
 * coroutine, which subclasses usually replace. OnPress routes to pressButton and leaveButton, and
 * the base press plays a scale animation either on the button itself or on goButtonImg.
 */
using UnityEngine;
using System.Collections;

public class BM_cButtonBase : MonoBehaviour {

	public BM_eWindowMode eActivateState;					//누를시 열릴 UI enum값
	public BM_cUIBase cConnectedUI;							//연동 UI 스크립트(있다면)
	public GameObject goButtonImg;
	private string strIdleAnim = "Button_Ani_nomal";

    void OnEnable()
    {
		transform.localScale = Vector3.one;
	}

    public void OnClick()
    {
        // In the lobby, a click is dropped while the modal background's TweenAlpha is active;
        // other scenes go straight to the shared checks below.
        switch(MonoSingleton<BM_cAppController>.Instance.strSceneName)
        {
            case "0_Lobby":
                if (MonoSingleton<BM_cUIController>.Instance.goModalBG.GetComponent<TweenAlpha>().isActiveAndEnabled) return;
                break;
            case "0_InGame":
                break;
        }
        if (MonoSingleton<BM_cAppController>.Instance.bLoadingScene)
            return;
        // Stops a click from restarting the linked window while it is visible and still animating;
        // that window needs an Animation component.
        if (cConnectedUI != null && cConnectedUI.isActiveAndEnabled && cConnectedUI.GetComponent<Animation>().isPlaying)
            return;
        
        StartCoroutine(clickAction());
    }

	public virtual IEnumerator clickAction()
	{
        if (MonoSingleton<BM_cAppController>.Instance.bOpenMsgBox) yield break;
        if (MonoSingleton<BM_cAppController>.Instance.bOpenHeartBuyBox) yield break;

        // In-game, the base action does nothing. In the lobby it sets the UI mode and waits one
        // frame before showing cConnectedUI. Any other scene name skips the mode change but still
        // activates cConnectedUI.
        switch ( MonoSingleton<BM_cAppController>.Instance.strSceneName)
        {
            case "0_InGame":
               
                yield break;
            case "0_Lobby":
                MonoSingleton<BM_cUIController>.Instance.eCurrentMode = eActivateState;
                yield return null;
                break;
        }
        if (cConnectedUI != null)
        {
            cConnectedUI.gameObject.SetActive(true);
        }
	}

	public virtual void OnPress(bool bPress)
	{
                if (bPress)
                {
                    pressButton();
                }
                else
                {
                    leaveButton();
                }
	}

        protected virtual void pressButton()
        {
            // With no children the button's own Animation plays; otherwise only goButtonImg
            // animates, and a press animation that is already playing is not restarted.
            if(transform.childCount < 1) //아무것도 없으면
            {
                if (GetComponent<Animation>().IsPlaying("Button_Ani")) return;
                GetComponent<Animation>().Play("Button_Ani");
            }
            else //goButtonImg있으면 애니메이션 재생
            {
                if (goButtonImg == null || goButtonImg.GetComponent<Animation>() == null) return;
                if (goButtonImg.GetComponent<Animation>().IsPlaying("Button_Ani")) return;
                StartCoroutine(ResetButton(goButtonImg));
            }
        }

		private IEnumerator ResetButton( GameObject childObject)
		{
            
            if (childObject == null) yield break;
            // The scale is captured before the clip and restored after the clip length plus 0.1 s,
            // so the image returns to the scale it had before the press.
            Vector3 v3InitScale = childObject.transform.localScale;
            
            if (childObject.GetComponent<Animation>() != null)
            {
                childObject.GetComponent<Animation>().Play("Button_Ani");
                yield return new WaitForSeconds(childObject.GetComponent<Animation>()["Button_Ani"].clip.length + 0.1f);
            }
            childObject.transform.localScale = v3InitScale;
		}

        protected virtual void leaveButton()
        {
        }

	public void PlayIdleAnim()
	{
        goButtonImg.GetComponent<Animation>().Play(strIdleAnim);
	}

}
