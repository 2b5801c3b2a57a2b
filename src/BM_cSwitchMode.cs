/*
 * Toggle button that opens and closes the goMoveLobby and goMovePVP sub-buttons, with bIsActivated
 * holding the state. A press animates the up or down arrow child, and a click plays the sound and
 * runs SwitchBtnAction. SwitchBtnAction flips the state and swaps btnActive or btnDeactive into
 * view, then shows both sub-buttons in turn or scales them away through their TweenScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BM_cSwitchMode : BM_cButtonBase
{
    public bool bIsActivated;
    public GameObject btnDeactive;
    public GameObject btnActive;
    public GameObject goMoveLobby;
    public GameObject goMovePVP;
    bool bTutoTouch = false;

    public float delayTime = 0.1f;

    private void BM_SwitchButton(bool bToggle)
    {
        if (bToggle)
        {
            goButtonImg = btnActive;
        }
        else
        {
            goButtonImg = btnDeactive;

        }
        btnActive.SetActive(bToggle);
        btnDeactive.SetActive(!bToggle);
    }


    /// <summary>
    /// Replaces the base press handling entirely: release does nothing, and the animated image is
    /// picked by state rather than by child count.
    /// </summary>
    public override void OnPress(bool bPress)
    {
        if (bPress)
        {
            BM_SwitchImgButton(bIsActivated);
        }
    }

    public override IEnumerator clickAction()
    {
        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);

        yield return StartCoroutine(SwitchBtnAction(bIsActivated));

    }

    public IEnumerator SwitchBtnAction(bool bActive)
    {
        //애니메이션이 출력중이라면 해당애니 정지 및 스케일 초기화
        if (goButtonImg.GetComponent<Animation>().IsPlaying("Button_Ani"))
        {
            goButtonImg.GetComponent<Animation>().Stop("Button_Ani");
            goButtonImg.transform.localScale = new Vector3(1, 1, 1);
        }

        // Example: with bActive true, bIsActivated becomes false, BM_SwitchButton(true) shows
        // btnActive and makes it goButtonImg, and CloseSwitch runs.
        bIsActivated = !bActive;

        BM_SwitchButton(!bIsActivated);

        switch (bIsActivated)
        {
            case true:
                yield return StartCoroutine(OpenSwitch());
                break;
            case false:
                yield return StartCoroutine(CloseSwitch());
                break;
        }

    }

    private IEnumerator OpenSwitch()
    {
        goMoveLobby.SetActive(true);
        goMoveLobby.GetComponent<TweenScale>().ResetToBeginning();
        goMoveLobby.transform.Find("Button_Home_UISprite").GetComponent<Animation>().Play("Button_Ani_chain");
        // The PVP button appears delayTime seconds after the lobby one, and the coroutine ends
        // only once the PVP chain clip has finished.
        yield return new WaitForSeconds(delayTime);
        goMovePVP.SetActive(true);
        goMovePVP.GetComponent<TweenScale>().ResetToBeginning();
        goMovePVP.transform.Find("Button_ToPVP_UISprite").GetComponent<Animation>().Play("Button_Ani_chain");
        yield return new WaitForSeconds(goMovePVP.transform.Find("Button_ToPVP_UISprite").GetComponent<Animation>()["Button_Ani_chain"].clip.length);
    }
    private IEnumerator CloseSwitch()
    {
        // Each TweenScale plays forward and its full duration is waited out, so the PVP button
        // finishes before the lobby button starts.
        goMovePVP.GetComponent<TweenScale>().PlayForward();
        yield return new WaitForSeconds(goMovePVP.GetComponent<TweenScale>().duration);
        goMoveLobby.GetComponent<TweenScale>().PlayForward();
        yield return new WaitForSeconds(goMoveLobby.GetComponent<TweenScale>().duration);
    }


    private void BM_SwitchImgButton(bool bActive)
    {
        if (bActive)
        {
            goButtonImg = transform.Find("Button_Move_Down").gameObject;
        }
        else
        {
            goButtonImg = transform.Find("Button_Move_Up").gameObject;
        }
        goButtonImg.GetComponent<Animation>().Play("Button_Ani");
    }

    private void BM_BacktoLobby()
	{
        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);
        MonoSingleton<BM_cSceneController>.Instance.BM_GoLoading(BM_cSceneController.BM_eSceneState.eLOBBY, true);
	}
}
