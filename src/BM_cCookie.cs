using UnityEngine;
using System.Collections;

/// <summary>
/// One cookie on the board. It lives in BM_cGameController.m_acCookie[iRow, iCol] while it rests,
/// and in lMovingCookie while it moves. Cookies come from the controller's pool and go back to it
/// by being deactivated.
/// </summary>
public class BM_cCookie : MonoBehaviour {
	// Frames a one-tile move takes.
	const int MOVE_FRAME = 4;

	public int iRow, iCol;
	public BM_eCookieKind eMyKind;
	public BM_eCookieKind eMyShuffleKind;
	public BM_eCookieKind eChangeCookie;
	public bool bUsingClipImg;
	public bool bMoving, bShowtime, bDying;
	public int iMatching;
	// Move target (column, row); -1 means none.
	public int iTarIdx1 = -1, iTarIdx2 = -1;
	public int m_iShowListIdx;
	public int iRainbowShowListIdx;

	public SpriteRenderer sprrdrCookie;
	public Transform trCookie;

	public GameObject goRainbowHit, goRainbowEf, go18Ef;

	// A pooled cookie starts again from a clean state each time it is taken.
	void OnEnable()
	{
		bMoving = false;
		bShowtime = false;
		bDying = false;
		iMatching = (int)BM_eMacthingKind.eNONE;
		iTarIdx1 = -1;
		iTarIdx2 = -1;
		m_iShowListIdx = 0;
	}

	public void SetSpriteRendererValue()
	{
		sprrdrCookie = GetComponent<SpriteRenderer>();
		trCookie = transform;
	}

	/// <summary>
	/// The caller has already taken the cookie out of its cell and put it in lMovingCookie.
	/// </summary>
	public void BM_AutoMoveCookie(int iFromRow, int iFromCol, int iToRow, int iToCol)
	{
		bMoving = true;
		iTarIdx2 = iToRow;
		iTarIdx1 = iToCol;
		StartCoroutine(BM_CoAutoMoveCookie(iFromRow, iFromCol, iToRow, iToCol));
	}

	IEnumerator BM_CoAutoMoveCookie(int iFromRow, int iFromCol, int iToRow, int iToCol)
	{
		BM_cGameController cGame = MonoSingleton<BM_cGameController>.Instance;
		float fFromX = iFromCol * BM_cGameController.TILE_SIZE;
		float fFromY = -iFromRow * BM_cGameController.TILE_SIZE;
		float fToX = iToCol * BM_cGameController.TILE_SIZE;
		float fToY = -iToRow * BM_cGameController.TILE_SIZE;

		for (int i = 1; i <= MOVE_FRAME; i++) {
			yield return null;
			float fRate = (float)i / MOVE_FRAME;
			transform.localPosition = new Vector3(Mathf.Lerp(fFromX, fToX, fRate), Mathf.Lerp(fFromY, fToY, fRate), 0f);
		}

		cGame.m_acCookie[iToRow, iToCol] = this;
		iRow = iToRow;
		iCol = iToCol;
		iTarIdx1 = -1;
		iTarIdx2 = -1;
		bMoving = false;
		cGame.lMovingCookie.Remove(this);
	}

	/// <summary>
	/// Starts or stops a small ping-pong scale (the hint).
	/// </summary>
	public void BM_OcilScale(bool bOn)
	{
		TweenScale cScale = GetComponent<TweenScale>();
		if (bOn) {
			if (cScale == null) {
				cScale = gameObject.AddComponent<TweenScale>();
			}
			cScale.from = new Vector3(1f, 1f, 1f);
			cScale.to = new Vector3(1.15f, 1.15f, 1f);
			cScale.duration = 0.4f;
			cScale.style = UITweener.Style.PingPong;
			cScale.ResetToBeginning();
			cScale.PlayForward();
		}
		else {
			if (cScale != null) {
				cScale.enabled = false;
			}
			transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	/// <summary>
	/// The cookie has already scored; after the delay it dies without scoring again.
	/// </summary>
	public IEnumerator ShowtimeCookie(int iType, float fDelay)
	{
		bShowtime = true;
		yield return new WaitForSeconds(fDelay);
		MonoSingleton<BM_cGameController>.Instance.DieCookie(iType, this, 0, 1);
	}
}
