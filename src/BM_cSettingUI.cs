using UnityEngine;

/// <summary>
/// The settings window. The help screen opens over it and closes back to its panel.
/// </summary>
public class BM_cSettingUI : BM_cUIBase {

    public GameObject goPanel;
    public GameObject goHelpScreen;

    public void BTN_HELPSCREENOPEN()
    {
        goPanel.SetActive(false);
        goHelpScreen.SetActive(true);
    }

    public void BTN_HELPSCREENCLOSE()
    {
        goHelpScreen.SetActive(false);
        goPanel.SetActive(true);
    }
}
