using UnityEngine;

/// <summary>
/// A timer driven by hand: each Update() adds the frame time, and BM_Finished is set once the time
/// is reached.
/// </summary>
public class BM_cTimeCall {
	public bool BM_Finished;

	float m_fTime;
	float m_fCount;

	public BM_cTimeCall(float fTime)
	{
		m_fTime = fTime;
	}

	public void Update()
	{
		m_fCount += Time.deltaTime;
		if (m_fCount >= m_fTime) {
			BM_Finished = true;
		}
	}
}
