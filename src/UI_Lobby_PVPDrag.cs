using UnityEngine;

/// <summary>
/// The PvP card carousel. ShowMatchUI opens the match window.
/// </summary>
public class UI_Lobby_PVPDrag : MonoBehaviour {

    public GameObject goMatchUI;

    public void ShowMatchUI()
    {
        goMatchUI.SetActive(true);
    }
}
