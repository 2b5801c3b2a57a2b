/*
 * Help screen that fills its twenty-two labels with localized strings each time it is enabled. It
 * also registers Close with a BackButtonListener when one is attached. Close hands control to
 * m_SettingPopup.BTN_HELPSCREENCLOSE instead of deactivating the screen itself.
 */
using UnityEngine;

public class UI_HelpScreen : MonoBehaviour
{
    public UILabel m_Story1;
    public UILabel m_Story2;
    public UILabel m_Story3;
    public UILabel m_Story4;

    public UILabel m_GamePlay1;
    public UILabel m_GamePlay2;

    public UILabel m_Score1;
    public UILabel m_Score2;

    public UILabel m_Tern1;
    public UILabel m_Tern2;

    public UILabel m_Jewelry1;
    public UILabel m_Jewelry2;

    public UILabel m_Cookies1;
    public UILabel m_Cookies2;

    public UILabel m_Drops1;
    public UILabel m_Drops2;

    public UILabel m_Special1;
    public UILabel m_Special2;

    public UILabel m_Item0_1;
    public UILabel m_Item0_2;

    public UILabel m_Item1_1;
    public UILabel m_Item1_2;

    public BM_cSettingUI m_SettingPopup;

    /// <summary>
    /// Closing is delegated, so whatever the settings popup does on this call decides whether the
    /// screen hides.
    /// </summary>
    public void Close()
    {
        m_SettingPopup.BTN_HELPSCREENCLOSE();
    }

    void OnEnable()
    {
        // Registered on every enable, not once in Start as the daily reward popup does.
        if (GetComponent<BackButtonListener>() != null)
        {
            GetComponent<BackButtonListener>().Open(Close);
        }
        // Labels take consecutive string ids in field order, 12 through 33: m_Story1 gets 12,
        // m_Story4 gets 15, m_GamePlay1 16, and so on up to m_Item1_2 at 33. Inserting a label
        // means shifting every id after it.
        m_Story1.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(12);
        m_Story2.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(13);
        m_Story3.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(14);
        m_Story4.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(15);

        m_GamePlay1.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(16);
        m_GamePlay2.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(17);

        m_Score1.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(18);
        m_Score2.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(19);

        m_Tern1.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(20);
        m_Tern2.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(21);

        m_Jewelry1.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(22);
        m_Jewelry2.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(23);

        m_Cookies1.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(24);
        m_Cookies2.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(25);

        m_Drops1.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(26);
        m_Drops2.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(27);

        m_Special1.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(28);
        m_Special2.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(29);

        m_Item0_1.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(30);
        m_Item0_2.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(31);

        m_Item1_1.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(32);
        m_Item1_2.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(33);

    }
}
