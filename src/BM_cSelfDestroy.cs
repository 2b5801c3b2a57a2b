using UnityEngine;
using System.Collections;

/// <summary>
/// Destroys its object after the given time.
/// </summary>
public class BM_cSelfDestroy : MonoBehaviour {

	public void BM_SelfDestroy(float fTime)
	{
		StartCoroutine(BM_CoSelfDestroy(fTime));
	}

	IEnumerator BM_CoSelfDestroy(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		Destroy(gameObject);
	}
}
