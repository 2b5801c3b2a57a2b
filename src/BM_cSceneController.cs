using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the lobby or the in-game scene, with bLoadingScene raised during the load.
/// </summary>
public class BM_cSceneController : MonoSingleton<BM_cSceneController> {

    public enum BM_eSceneState
    {
        eLOBBY,
        eINGAME,
    }

    public void BM_GoLoading(BM_eSceneState eState, bool bLoading)
    {
        MonoSingleton<BM_cAppController>.Instance.bLoadingScene = bLoading;
        SceneManager.LoadScene(eState == BM_eSceneState.eLOBBY ? "0_Lobby" : "0_InGame");
    }
}
