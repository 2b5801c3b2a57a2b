/*
 * Moves this object from its current position to a target over _MoveTime seconds, eased by
 * _MoveCurve. At the end it calls the callback with the id stored by Open and destroys the parent
 * object.
 */
using UnityEngine;
using System.Collections;

public class UI_FlyGem : MonoBehaviour
{
    public AnimationCurve _HeightCurve;
    public AnimationCurve _PopCurve;
    public AnimationCurve _MoveCurve;
    public float _PopTime = 0.5f;
    public float _MoveTime = 0.25f;
    public float _MoveRandom = 1f;
    public Vector3 _RangeMin;
    public Vector3 _RangeMax;

    int _ID = 0;

    public void Open(Vector3 targetPos, System.Action<int> callBack, int id)
    {
        _ID = id;

        StartCoroutine(ProcessPop(targetPos, callBack));
    }

    IEnumerator ProcessPop(Vector3 targetPos, System.Action<int> callBack)
    {
        Vector3 startPos = Vector3.zero;
        float fTime = 0f;

        startPos = transform.position;
        fTime = 0f;

        // Only x and y are interpolated and z is forced to 0 each frame, while the final snap
        // keeps targetPos's z. When _MoveTime is zero or less the loop is skipped and the object
        // jumps straight there.
        while (fTime < _MoveTime)
        {
            fTime += Time.deltaTime;

            float fRatio = _MoveCurve.Evaluate(fTime / _MoveTime);

            Vector3 curPos;

            curPos.x = Mathf.Lerp(startPos.x, targetPos.x, fRatio);
            curPos.y = Mathf.Lerp(startPos.y, targetPos.y, fRatio);
            curPos.z = 0f;

            transform.position = curPos;

            yield return null;
        }

        transform.position = targetPos;

        callBack(_ID);

        Destroy(transform.parent.gameObject);
    }
}
