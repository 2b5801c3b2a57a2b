using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A popup list of image entries. OnItemClick passes the click to whoever listens.
/// </summary>
public class BM_ImagePopup : MonoBehaviour {

    public List<GameObject> lGoItems = new List<GameObject>();
    public System.Action OnClickItem;
    public int iButtonValue;
    public GameObject goViewState;

    public void OnItemClick()
    {
        if (OnClickItem != null)
        {
            OnClickItem();
        }
    }
}
