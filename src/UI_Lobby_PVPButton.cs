/*
 * Lobby PVP entry button. Start finds the UI_Lobby_PVPDrag three parents up, and OnEnable shows
 * the player's win and loss counts and rewinds its DOTween animation. A click plays sound and
 * animation, then opens the shop below 50 gems or asks the drag object to show the match UI.
 */
using UnityEngine;

public class UI_Lobby_PVPButton : MonoBehaviour
{

    UI_Lobby_PVPDrag _DragObject;
    public UILabel _WinLabel;
    public UILabel _LoseLabel;
    public float _ScaleMin = 0.7f;
    public float _ScaleDistance = 200f;


    // Use this for initialization
    void Start()
    {
        _DragObject = transform.parent.parent.parent.GetComponent<UI_Lobby_PVPDrag>();
    }

    void OnEnable()
    {
        _WinLabel.text = ISingleton<BattleManager>.Instant._Player0.WinCount.ToString();
        _LoseLabel.text = ISingleton<BattleManager>.Instant._Player0.LoseCount.ToString();
        GetComponent<DG.Tweening.DOTweenAnimation>().DORewind();
    }

    public void ON_END_TWEEN()
    {
        transform.localPosition = Vector3.zero;
    }

    void OnClick()
    {
        MonoSingleton<BM_cAppController>.Instance.BM_PlaySoundEf(66);
        GetComponent<Animation>().Play("Button_Ani");

        if (MonoSingleton<BM_cAppController>.Instance.sUserInfo.iGem < 50)
        {
            MonoSingleton<BM_cAppController>.Instance.OpenShop(this.gameObject);
        }
        else
        {
            _DragObject.ShowMatchUI();
        }
    }

    void Update()
    {
        float f = Mathf.Abs(transform.position.x);
        // Example with _ScaleMin 0.7 and _ScaleDistance 200: a world x of ±100 gives scale 0.85,
        // and beyond ±200 Lerp clamps the scale at 0.7.
        float fScale = Mathf.Lerp(1, _ScaleMin, f / _ScaleDistance);

        Vector3 v3Scale;
        v3Scale.x = fScale;
        v3Scale.y = fScale;
        v3Scale.z = fScale;

        transform.localScale = v3Scale;
    }
}
