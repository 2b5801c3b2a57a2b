using UnityEngine;
using System.Collections;

/// <summary>
/// A window. Closing plays its close clip, waits for its length, then deactivates it.
/// </summary>
public class BM_cUIBase : MonoBehaviour {

    private const string CLOSE_ANIM = "UI_Close";

    public IEnumerator closeWindow()
    {
        Animation anim = GetComponent<Animation>();
        anim.Play(CLOSE_ANIM);
        yield return new WaitForSeconds(anim[CLOSE_ANIM].clip.length);
        gameObject.SetActive(false);
    }
}
