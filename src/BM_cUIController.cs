using UnityEngine;

public enum BM_eWindowMode
{
    eNONE,
    eSETTING,
    eSHOP,
}

/// <summary>
/// Lobby UI state: the modal fade, the window mode last opened, and the shop window.
/// </summary>
public class BM_cUIController : MonoSingleton<BM_cUIController> {

    public GameObject goModalBG;
    public BM_eWindowMode eCurrentMode;
    public BM_cUIBase cShopUI;
}
