using System;
using UnityEngine;

/// <summary>
/// Scene-building tools of the host: objects with their components, blank placeholder art, clips
/// and sounds, as Unity would load them from a scene file.
/// </summary>
public static class BM_HostScene
{
	public static GameObject Go(string name, Transform parent, bool bActive = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		if (!bActive) go.SetActive(false);
		return go;
	}

	public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (setup != null) setup(c);
		return c;
	}

	public static Sprite Sprite(string name) { return new Sprite { name = name }; }

	public static AnimationClip Clip(float fLength) { return new AnimationClip { length = fLength }; }

	public static Animation Anim(GameObject go, params string[] clips)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string clip in clips) anim.AddClip(Clip(0.3f), clip);
		return anim;
	}

	public static UILabel Label(string name, Transform parent) { return Add<UILabel>(Go(name, parent)); }

	/// <summary>A placeholder sound table of n blank clips.</summary>
	public static AudioClip[] Sounds(int n)
	{
		AudioClip[] clips = new AudioClip[n];
		for (int i = 0; i < n; i++) clips[i] = new AudioClip { name = "Sound_" + i };
		return clips;
	}

	/// <summary>An NGUI button: collider, press clip, and an image child that plays it.</summary>
	public static T Button<T>(string name, Transform parent, Action<T> setup = null) where T : BM_cButtonBase
	{
		GameObject go = Go(name, parent);
		Add<BoxCollider>(go);
		GameObject img = Go(name + "_UISprite", go.transform);
		Add<UISprite>(img);
		Anim(img, "Button_Ani", "Button_Ani_nomal", "Button_Ani_chain");
		T button = Add<T>(go);
		button.goButtonImg = img;
		if (setup != null) setup(button);
		return button;
	}

	/// <summary>A button that NGUI wires to a method through its inspector (onClick).</summary>
	public static GameObject CallButton(string name, Transform parent, Action onClick)
	{
		GameObject go = Go(name, parent);
		Add<BM_HostClick>(go).m_OnClick = onClick;
		return go;
	}

	/// <summary>A window that closes with its close clip.</summary>
	public static T Window<T>(string name, Transform parent) where T : BM_cUIBase
	{
		GameObject go = Go(name, parent, false);
		Anim(go, "UI_Close");
		return Add<T>(go);
	}
}

/// <summary>NGUI's onClick as set in the inspector: a click calls the wired method.</summary>
public class BM_HostClick : MonoBehaviour
{
	public Action m_OnClick;
	void OnClick() { m_OnClick(); }
}
