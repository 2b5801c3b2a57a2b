using UnityEngine;

/// <summary>
/// Calls the action it was opened with when the back key (Escape) is pressed.
/// </summary>
public class BackButtonListener : MonoBehaviour {

    private System.Action m_OnBack;

    public void Open(System.Action onBack)
    {
        m_OnBack = onBack;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && m_OnBack != null)
        {
            m_OnBack();
        }
    }
}
