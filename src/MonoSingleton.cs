using UnityEngine;

/// <summary>
/// Instance finds the live object of type T, or creates one on a new GameObject.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T m_Instance;

	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<T>();
				if (m_Instance == null)
				{
					m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return m_Instance;
		}
	}
}
