using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of copies of one prefab under one parent. An item goes back to the pool by being
/// deactivated.
/// </summary>
[System.Serializable]
public class BM_cObjectPool {
	public GameObject goPrefab;
	public Transform trParent;
	public List<GameObject> lgoItems = new List<GameObject>();

	/// <summary>
	/// Reactivates an inactive item, or makes a new one from the prefab.
	/// </summary>
	public GameObject OPool_NewItem()
	{
		for (int i = 0; i < lgoItems.Count; i++) {
			if (lgoItems[i].activeSelf != true) {
				lgoItems[i].SetActive(true);
				return lgoItems[i];
			}
		}

		GameObject goItem = Object.Instantiate(goPrefab);
		goItem.transform.parent = trParent;
		goItem.SetActive(true);
		lgoItems.Add(goItem);
		return goItem;
	}
}
