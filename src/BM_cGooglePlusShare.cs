/*
 * Settings-screen button that sends an app invitation through Firebase Invites. A click plays the
 * click sound and calls SendInvite, which builds the invite from three localized strings and a
 * fixed deep link and starts the async send.
 */
using UnityEngine;
using System.Collections;

public class BM_cGooglePlusShare : BM_cButtonBase
{
    void Awake()
    {

        eActivateState = BM_eWindowMode.eSETTING;
    }

    public override IEnumerator clickAction()
    {
        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);

        SendInvite();
        yield return null; ;
    }
    public void SendInvite()
    {
        Debug.Log("Sending an invitation...");
            

        Firebase.Invites.Invite invite = new Firebase.Invites.Invite
        {
            TitleText = MonoSingleton<BM_cAppController>.Instance.GetLangString(64),
            MessageText = MonoSingleton<BM_cAppController>.Instance.GetLangString(62),
            CallToActionText = MonoSingleton<BM_cAppController>.Instance.GetLangString(63),
            DeepLinkUrl = new System.Uri("https://play.google.com/apps/testing/com.RenmeNex.csf")
        };
        // IsCanceled and IsFaulted are tested first because a Task also counts as completed in
        // those states. The continuation only logs: the cancellation, the fault with its exception
        // text, or each returned invitation id, and no game state changes on any outcome.
        Firebase.Invites.FirebaseInvites.SendInviteAsync(invite).ContinueWith(sendTask =>
        {
            if (sendTask.IsCanceled)
            {
                Debug.Log("Invitation canceled.");
            }
            else if (sendTask.IsFaulted)
            {
                Debug.Log("Invitation encountered an error:");
                Debug.Log(sendTask.Exception.ToString());
            }
            else if (sendTask.IsCompleted)
            {
                foreach (string id in sendTask.Result.InvitationIds)
                {
                    Debug.Log("SendInvite: Invite code: " + id);
                }
            }
        });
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
