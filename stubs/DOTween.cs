// Stand-in for DOTween Pro's DOTweenAnimation component (namespace DG.Tweening): an animation with
// an id and a duration that, once played, invokes its onComplete when the duration has passed.
// Nothing is drawn.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour
	{
		public string id = "";
		public float duration = 1f;
		public UnityEvent onComplete = new UnityEvent();
		float m_fLeft = -1f;

		void Update()
		{
			if (m_fLeft < 0f) return;
			m_fLeft -= Time.deltaTime;
			if (m_fLeft > 0f) return;
			m_fLeft = -1f;
			onComplete.Invoke();
		}

		/// <summary>Plays from the start every animation on this object with that id.</summary>
		public void DORestartById(string id) { DOPlayById(id); }

		public void DOPlayById(string id)
		{
			foreach (DOTweenAnimation a in GetComponents())
			{
				if (a.id == id) a.m_fLeft = a.duration;
			}
		}

		public void DORewind()
		{
			foreach (DOTweenAnimation a in GetComponents()) a.m_fLeft = -1f;
		}

		DOTweenAnimation[] GetComponents()
		{
			return System.Array.FindAll(gameObject.GetComponentsInChildren<DOTweenAnimation>(), a => a.gameObject == gameObject);
		}
	}
}
