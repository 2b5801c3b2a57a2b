// Stand-in for the rest of the Unity API that the scripts call: Debug, Application, Resources,
// TextAsset, JsonUtility, SceneManager, Input, rendering components (Sprite, Renderer,
// SpriteRenderer, Material, ParticleSystem), colliders, the legacy Animation, AnimationCurve,
// audio and UnityEvent. Nothing is drawn or heard: renderers keep their values, a clip "plays"
// for its length in frame time, and AudioSource remembers what it played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
	}

	public static class Application
	{
		static string s_strDataPath;

		/// <summary>A folder under the working folder, unless the host points it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_strDataPath == null) s_strDataPath = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				Directory.CreateDirectory(s_strDataPath);
				return s_strDataPath;
			}
			set { s_strDataPath = value; }
		}

		/// <summary>No browser here: the address is written to the console.</summary>
		public static void OpenURL(string url) { Host.Log("OpenURL: " + url); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;path&gt;.txt beside the program.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
			TextAsset asset = new TextAsset();
			asset.name = Path.GetFileName(path);
			asset.text = File.ReadAllText(file);
			return (T)(Object)asset;
		}
	}

	public static class JsonUtility
	{
		static JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), s_options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_options); }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Host.s_keyDown == key; }
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Dictionary<string, Color> m_dicColors = new Dictionary<string, Color>();
		public void SetColor(string name, Color value) { m_dicColors[name] = value; }
	}

	public class Renderer : Component
	{
		internal Material m_material;
		public int sortingOrder;
		public Material material { get { if (m_material == null) m_material = new Material(); return m_material; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		/// <summary>The legacy duration, set from the prefab.</summary>
		public float duration = 1f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class AnimationClip : Object
	{
		public float length = 0.3f;
	}

	public class AnimationState
	{
		public AnimationClip clip;
	}

	/// <summary>The legacy Animation component. A clip plays for its length in frame time.</summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> m_dicStates = new Dictionary<string, AnimationState>();
		string m_strPlaying;
		float m_fEnd;

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = new AnimationState();
			state.clip = clip;
			m_dicStates[newName] = state;
		}

		public AnimationState this[string name] { get { AnimationState s; m_dicStates.TryGetValue(name, out s); return s; } }

		public bool Play(string animation)
		{
			if (!m_dicStates.ContainsKey(animation)) return false;
			m_strPlaying = animation;
			m_fEnd = Time.time + m_dicStates[animation].clip.length;
			return true;
		}

		public void Stop(string name) { if (m_strPlaying == name) m_strPlaying = null; }
		public bool IsPlaying(string name) { return m_strPlaying == name && Time.time < m_fEnd; }
		public bool isPlaying { get { return m_strPlaying != null && Time.time < m_fEnd; } }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Linear between its keys.</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>No sound device here: the source remembers the clips it played.</summary>
	public class AudioSource : Behaviour
	{
		public List<AudioClip> lPlayed = new List<AudioClip>();
		public void PlayOneShot(AudioClip clip) { lPlayed.Add(clip); }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> m_lListeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_lListeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in m_lListeners.ToArray()) a(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { Scene s; s.name = Host.ActiveScene; return s; }

		/// <summary>Unity loads at the end of the frame: the current objects are destroyed and the
		/// host builds the named scene.</summary>
		public static void LoadScene(string sceneName) { Host.s_strPendingScene = sceneName; }
	}
}
