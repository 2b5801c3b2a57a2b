/*
 * Daily reward popup that grants its reward each time it is enabled, then localizes the title and
 * confirm texts, restarts the Open tween and saves the user file. Close plays the Close tween, and
 * OnTweenComplete deactivates the object only after Close was requested.
 */
using UnityEngine;

public class UI_DayReward : MonoBehaviour
{
    public UISprite m_ItemSprite;
    public UILabel m_TitleLabel;
    public UILabel m_ConfirmLabel;
    public UILabel m_CountLabel;

    //0 : 싱글 아이템추가.
    //1 : 멀티 아이템추가.
    //2 : 다이아몬드추가
    public int m_ItemType;

    public string m_ItemSprite0;
    public string m_ItemSprite1;
    public string m_ItemSprite2 = "UI_Lobby_Top_Diamond";

    bool m_isClose = false;

	void Start ()
    {
        if(GetComponent<BackButtonListener>() != null)
        {
            GetComponent<BackButtonListener>().Open(Close);
        }
	}

    void OnEnable()
    {
        m_isClose = false;

        // Type 0 adds one single item, 1 adds one cross item, and 2 adds 800 gems. Any other value
        // grants nothing and leaves the sprite and count unchanged, yet the file is still saved.
        switch(m_ItemType)
        {
            case 0:
                m_ItemSprite.spriteName = m_ItemSprite0;
                MonoSingleton<BM_cAppController>.Instance.sUserInfo.iSingleItem++;
                m_CountLabel.text = "1";
                break;
            case 1:
                m_ItemSprite.spriteName = m_ItemSprite1;
                MonoSingleton<BM_cAppController>.Instance.sUserInfo.iCrossItem++;
                m_CountLabel.text = "1";
                break;
            case 2:
                m_ItemSprite.spriteName = m_ItemSprite2;
                MonoSingleton<BM_cAppController>.Instance.sUserInfo.iGem += 800;
                m_CountLabel.text = "800";
                break;
        }

        m_ItemSprite.MakePixelPerfect();
        
        m_TitleLabel.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(9);
        m_ConfirmLabel.text = MonoSingleton<BM_cAppController>.Instance.GetLangString(7);
        GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("Open");

        MonoSingleton<BM_cAppController>.Instance.SaveFile();
    }

    public void Close()
    {
        m_isClose = true;
        GetComponent<DG.Tweening.DOTweenAnimation>().DOPlayById("Close");
    }

    /// <summary>
    /// m_isClose is cleared in OnEnable, so a completion call that arrives while the popup is
    /// opening leaves it visible.
    /// </summary>
    public void OnTweenComplete()
    {
        if (m_isClose)
        {
            gameObject.SetActive(false);
        }
    }
}
