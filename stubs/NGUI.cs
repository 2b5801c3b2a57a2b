// Stand-in for the NGUI user-interface library: the widgets (UIWidget, UISprite, UILabel), the
// tweeners (UITweener, TweenAlpha, TweenScale, TweenRotation, TweenPosition) and BetterList<T>.
// Nothing is drawn; widgets keep their values and tweeners animate them over frames.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	/// <summary>A renderer's work: nothing to do without one.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text;
}

/// <summary>
/// Plays from its start as soon as it is added or enabled, animates while enabled and disables
/// itself when a Once tween ends.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public float duration = 1f;
	public float delay = 0f;
	public float mFactor = 0f;
	float m_fDelayLeft;
	float m_fDirection = 1f;

	void OnEnable() { m_fDelayLeft = delay; }

	void Update()
	{
		if (m_fDelayLeft > 0f)
		{
			m_fDelayLeft -= Time.deltaTime;
			return;
		}
		mFactor += m_fDirection * (duration > 0f ? Time.deltaTime / duration : 1f);
		if (style == Style.Loop && mFactor > 1f) mFactor -= 1f;
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			m_fDirection = -m_fDirection;
		}
		Sample(Mathf.Clamp01(mFactor));
		if (style == Style.Once && mFactor >= 1f) enabled = false;
	}

	void Sample(float factor) { OnUpdate(animationCurve.Evaluate(factor)); }

	protected abstract void OnUpdate(float factor);

	public void PlayForward()
	{
		m_fDirection = 1f;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mFactor = 0f;
		m_fDirection = 1f;
		Sample(0f);
	}

	public virtual void SetStartToCurrentValue() { }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color.a = Mathf.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
	public override void SetStartToCurrentValue() { from = transform.localPosition; }
}

/// <summary>NGUI's list: a buffer and a size field.</summary>
public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size = 0;

	public T this[int i] { get { return buffer[i]; } }

	public void Add(T item)
	{
		if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public bool Remove(T item)
	{
		int i = System.Array.IndexOf(buffer, item, 0, size);
		if (i < 0) return false;
		size--;
		System.Array.Copy(buffer, i + 1, buffer, i, size - i);
		buffer[size] = default(T);
		return true;
	}
}
