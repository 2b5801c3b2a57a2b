// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour with its messages and coroutines) and for the host's frame
// loop (Host). Unity itself is not rebuilt here: this is the plain part of it that the game's
// scripts call, with Unity's names and rules, so the scripts can run in a console program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool m_bDestroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool bANull = ReferenceEquals(a, null) || a.m_bDestroyed;
			bool bBNull = ReferenceEquals(b, null) || b.m_bDestroyed;
			if (bANull || bBNull) return bANull && bBNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject) ((GameObject)obj).DestroyNow();
			else if (obj is Component) ((Component)obj).DestroyComponent();
			else obj.m_bDestroyed = true;
		}

		/// <summary>Copies a GameObject (the only kind the scripts instantiate).</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)(Object)((GameObject)(Object)original).Clone();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (MonoBehaviour mb in Host.Behaviours())
			{
				if (mb is T && mb.gameObject.activeInHierarchy) return (T)(Object)mb;
			}
			return null;
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	public class Component : Object
	{
		internal GameObject m_go;
		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.transform; } }
		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }

		internal virtual void DestroyComponent()
		{
			m_go.m_lComponents.Remove(this);
			m_bDestroyed = true;
		}
	}

	public class Behaviour : Component
	{
		bool m_bEnabled = true;
		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				if (m_go != null && m_go.activeInHierarchy && !Host.s_bLoading) OnEnabledChanged(value);
			}
		}
		public bool isActiveAndEnabled { get { return m_bEnabled && m_go.activeInHierarchy; } }
		internal virtual void OnEnabledChanged(bool bOn) { }
	}

	/// <summary>A running coroutine; a parent that yields it waits until it is done.</summary>
	public class Coroutine
	{
		internal IEnumerator m_routine;
		internal object m_wait;
		internal int m_iYieldFrame;
		internal float m_fYieldTime;
		internal bool m_bDone;
	}

	public class WaitForSeconds
	{
		internal float m_fSeconds;
		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwoken, m_bStarted;
		internal List<Coroutine> m_lCoroutines = new List<Coroutine>();
		static Dictionary<string, MethodInfo> s_dicMethods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string methodName)
		{
			string key = type.FullName + ":" + methodName;
			MethodInfo mi;
			if (s_dicMethods.TryGetValue(key, out mi)) return mi;
			for (Type t = type; t != null && mi == null; t = t.BaseType)
			{
				mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == methodName);
			}
			s_dicMethods[key] = mi;
			return mi;
		}

		internal bool Call(string methodName, object value = null)
		{
			MethodInfo mi = FindMethod(GetType(), methodName);
			if (mi == null) return false;
			try
			{
				object result = mi.Invoke(this, mi.GetParameters().Length == 0 ? null : new object[] { value });
				if (result is IEnumerator) StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		internal void DoAwake() { if (m_bAwoken) return; m_bAwoken = true; Call("Awake"); }

		/// <summary>Awake once, then OnEnable if the behaviour is still live, enabled and active.</summary>
		internal void DoAwakeAndEnable()
		{
			DoAwake();
			if (enabled && !m_bDestroyed && gameObject.activeInHierarchy) Call("OnEnable");
		}

		internal override void OnEnabledChanged(bool bOn)
		{
			if (bOn) Call("OnEnable");
			else Call("OnDisable");
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_routine = routine;
			m_lCoroutines.Add(co);
			Advance(co);
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_lCoroutines) co.m_bDone = true;
			m_lCoroutines.Clear();
		}

		internal void Advance(Coroutine co)
		{
			if (co.m_bDone) return;
			if (!co.m_routine.MoveNext())
			{
				co.m_bDone = true;
				m_lCoroutines.Remove(co);
				return;
			}
			co.m_wait = co.m_routine.Current;
			if (co.m_wait is IEnumerator) co.m_wait = StartCoroutine((IEnumerator)co.m_wait);
			co.m_iYieldFrame = Host.s_iFrame;
			co.m_fYieldTime = Time.time;
		}

		internal static bool IsDue(Coroutine co)
		{
			if (co.m_wait is WaitForSeconds) return Time.time - co.m_fYieldTime >= ((WaitForSeconds)co.m_wait).m_fSeconds - 0.0001f;
			if (co.m_wait is Coroutine) return ((Coroutine)co.m_wait).m_bDone;
			return Host.s_iFrame > co.m_iYieldFrame;
		}

	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_lComponents = new List<Component>();
		Transform m_tr;
		bool m_bActiveSelf = true;
		internal bool m_bAsset;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			m_tr = new Transform();
			m_tr.m_go = this;
			m_tr.name = name;
			m_lComponents.Add(m_tr);
			Host.s_lObjects.Add(this);
		}

		public Transform transform { get { return m_tr; } }
		public bool activeSelf { get { return m_bActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_bDestroyed || m_bAsset || !m_bActiveSelf) return false;
				return m_tr.parent == null || m_tr.parent.gameObject.activeInHierarchy;
			}
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_lComponents) if (c is T) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			CollectInChildren(list);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list)
		{
			foreach (Component c in m_lComponents) if (c is T) list.Add((T)(object)c);
			foreach (Transform ch in m_tr.m_lChildren) ch.gameObject.CollectInChildren(list);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.m_go = this;
			c.name = name;
			m_lComponents.Add(c);
			if (c is MonoBehaviour) Host.s_lBehaviours.Add((MonoBehaviour)(Component)c);
			if (activeInHierarchy && !Host.s_bLoading && c is MonoBehaviour) ((MonoBehaviour)(Component)c).DoAwakeAndEnable();
			return c;
		}

		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value) return;
			bool bWas = activeInHierarchy;
			m_bActiveSelf = value;
			if (bWas != activeInHierarchy && !Host.s_bLoading) Activate(value);
		}

		/// <summary>Runs Awake/OnEnable or OnDisable (and stops coroutines) down the hierarchy.</summary>
		internal void Activate(bool bOn)
		{
			foreach (Component c in m_lComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (bOn) mb.DoAwakeAndEnable();
				else
				{
					if (mb.enabled) mb.Call("OnDisable");
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform ch in m_tr.m_lChildren.ToArray())
			{
				if (ch.gameObject.m_bActiveSelf) ch.gameObject.Activate(bOn);
			}
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in m_lComponents.ToArray())
			{
				if (c is MonoBehaviour) ((MonoBehaviour)c).Call(methodName, value);
			}
		}

		internal void DestroyNow()
		{
			if (m_bDestroyed) return;
			if (activeInHierarchy) Activate(false);
			foreach (Transform ch in m_tr.m_lChildren.ToArray()) ch.gameObject.DestroyNow();
			foreach (Component c in m_lComponents.ToArray())
			{
				if (c is MonoBehaviour) ((MonoBehaviour)c).Call("OnDestroy");
				c.m_bDestroyed = true;
			}
			m_tr.parent = null;
			m_bDestroyed = true;
			Host.s_lObjects.Remove(this);
		}

		/// <summary>Unity's Instantiate: copies the object, its children and components.</summary>
		internal GameObject Clone()
		{
			bool bLoading = Host.s_bLoading;
			Host.s_bLoading = true;
			GameObject go = CloneTree(null, true);
			Host.s_bLoading = bLoading;
			if (go.activeInHierarchy && !bLoading) go.Activate(true);
			return go;
		}

		GameObject CloneTree(Transform parent, bool bRoot)
		{
			GameObject go = new GameObject(bRoot ? name + "(Clone)" : name);
			go.layer = layer;
			go.tag = tag;
			go.m_bActiveSelf = m_bActiveSelf;
			go.transform.m_v3LocalPosition = m_tr.m_v3LocalPosition;
			go.transform.m_qLocalRotation = m_tr.m_qLocalRotation;
			go.transform.m_v3LocalScale = m_tr.m_v3LocalScale;
			go.transform.parent = parent;
			foreach (Component c in m_lComponents)
			{
				if (c is Transform) continue;
				Component copy = (Component)c.ShallowCopy();
				copy.m_go = go;
				copy.name = go.name;
				if (copy is MonoBehaviour)
				{
					MonoBehaviour mb = (MonoBehaviour)copy;
					mb.m_bAwoken = mb.m_bStarted = false;
					mb.m_lCoroutines = new List<Coroutine>();
					Host.s_lBehaviours.Add(mb);
				}
				if (copy is Renderer && ((Renderer)c).m_material != null) ((Renderer)copy).m_material = new Material();
				go.m_lComponents.Add(copy);
			}
			foreach (Transform ch in m_tr.m_lChildren) ch.gameObject.CloneTree(go.transform, false);
			return go;
		}
	}

	/// <summary>
	/// The host's side of the engine: one global world of objects, a frame step, scene loading and
	/// key presses. Only the host (the example program and the tests) calls it.
	/// </summary>
	public static class Host
	{
		internal static List<GameObject> s_lObjects = new List<GameObject>();
		internal static List<MonoBehaviour> s_lBehaviours = new List<MonoBehaviour>();
		internal static bool s_bLoading;
		internal static int s_iFrame;
		internal static string s_strPendingScene;
		internal static KeyCode s_keyDown = KeyCode.None;
		static List<string> s_lLog = new List<string>();

		/// <summary>Builds the named scene; set by the host, asked by SceneManager.LoadScene.</summary>
		public static Action<string> SceneBuilder;
		public static string ActiveScene = "";

		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			s_lBehaviours.RemoveAll(mb => mb.m_bDestroyed);
			return s_lBehaviours.ToArray();
		}

		/// <summary>Destroys every object and resets time: a fresh world.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_lObjects.ToArray()) if (go.transform.parent == null) go.DestroyNow();
			s_lObjects.Clear();
			s_lBehaviours.Clear();
			s_strPendingScene = null;
			s_keyDown = KeyCode.None;
			s_iFrame = 0;
			Time.time = 0f;
			Time.deltaTime = 0f;
			lock (s_lLog) s_lLog.Clear();
		}

		/// <summary>Objects made between BeginScene and EndScene are loaded as Unity loads a scene:
		/// their fields are set first, then Awake and OnEnable run in creation order.</summary>
		public static void BeginScene(string sceneName)
		{
			ActiveScene = sceneName;
			s_bLoading = true;
		}

		public static void EndScene()
		{
			s_bLoading = false;
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.gameObject.activeInHierarchy || mb.m_bAwoken) continue;
				mb.DoAwakeAndEnable();
			}
		}

		/// <summary>Marks an object as an asset (a prefab): it is not in the scene and only serves
		/// as the original for Instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.m_bAsset = true;
			return go;
		}

		/// <summary>One frame: Start for new behaviours, Update on every active one, then due
		/// coroutines, then a pending scene load.</summary>
		public static void Step(float seconds)
		{
			s_iFrame++;
			Time.deltaTime = seconds;
			Time.time += seconds;
			MonoBehaviour[] all = Behaviours().ToArray();
			foreach (MonoBehaviour mb in all)
			{
				if (mb.m_bStarted || !mb.isActiveAndEnabled || mb.m_bDestroyed) continue;
				mb.m_bStarted = true;
				mb.Call("Start");
			}
			foreach (MonoBehaviour mb in all)
			{
				if (mb.m_bStarted && mb.isActiveAndEnabled && !mb.m_bDestroyed) mb.Call("Update");
			}
			foreach (MonoBehaviour mb in Behaviours())
			{
				foreach (Coroutine co in mb.m_lCoroutines.ToArray())
				{
					if (mb.m_bDestroyed || co.m_bDone || co.m_iYieldFrame == s_iFrame && !(co.m_wait is WaitForSeconds)) continue;
					if (MonoBehaviour.IsDue(co)) mb.Advance(co);
				}
			}
			s_keyDown = KeyCode.None;
			if (s_strPendingScene != null)
			{
				string scene = s_strPendingScene;
				s_strPendingScene = null;
				foreach (GameObject go in s_lObjects.ToArray()) if (go.transform.parent == null && !go.m_bAsset) go.DestroyNow();
				SceneBuilder(scene);
			}
		}

		/// <summary>Steps n frames of 1/60 s.</summary>
		public static void Frames(int n) { for (int i = 0; i < n; i++) Step(1f / 60f); }

		/// <summary>Presses a key for the next frame.</summary>
		public static void PressKey(KeyCode key) { s_keyDown = key; }

		/// <summary>True while any behaviour of the object runs a coroutine.</summary>
		public static bool IsBusy(GameObject go)
		{
			foreach (Component c in go.m_lComponents) if (c is MonoBehaviour && ((MonoBehaviour)c).m_lCoroutines.Count > 0) return true;
			return false;
		}

		/// <summary>Finds a live scene object by name, active ones first.</summary>
		public static GameObject Find(string name)
		{
			GameObject found = null;
			foreach (GameObject go in s_lObjects)
			{
				if (go.name != name || go.m_bAsset) continue;
				if (go.activeInHierarchy) return go;
				if (found == null) found = go;
			}
			return found;
		}

		internal static void Log(string line)
		{
			lock (s_lLog) s_lLog.Add(line);
			Console.WriteLine(line);
		}

		/// <summary>Takes the lines logged since the last call.</summary>
		public static List<string> TakeLog()
		{
			lock (s_lLog)
			{
				List<string> lines = new List<string>(s_lLog);
				s_lLog.Clear();
				return lines;
			}
		}
	}
}
