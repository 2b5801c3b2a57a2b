using UnityEngine;

/// <summary>
/// Sets up a one-shot scale pop: from (from) up to (to) and back over the duration.
/// </summary>
public class BM_cTweenScale {

	public void BM_AddScalePingpong(TweenScale cTween, GameObject goObj, float fFromX, float fFromY, float fToX, float fToY, float fDurTime)
	{
		float fZ = goObj.transform.localScale.z;
		cTween.from = new Vector3(fFromX, fFromY, fZ);
		cTween.to = new Vector3(fToX, fToY, fZ);
		cTween.duration = fDurTime;
		cTween.style = UITweener.Style.Once;
		// The curve goes 0, 1, 0, so a single forward play goes up and back down.
		cTween.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		cTween.ResetToBeginning();
		cTween.PlayForward();
	}
}
