/*
 * The game camera. DoCamersShake jolts the camera around its rest position by up to the intensity
 * on x and y each frame for the given time, then puts it back.
 */
using UnityEngine;

public class CameraController : SingletonMonoBehaviour<CameraController>
{
	private float m_ShakeTimeLeft;
	private float m_ShakeIntensity;
	private Vector3 m_RestPosition;

	public void DoCamersShake(float pTime, float pIntensity)
	{
		if (m_ShakeTimeLeft <= 0.0f)
		{
			m_RestPosition = transform.localPosition;
		}
		m_ShakeTimeLeft = pTime;
		m_ShakeIntensity = pIntensity;
	}

	private void LateUpdate()
	{
		if (m_ShakeTimeLeft <= 0.0f)
		{
			return;
		}
		m_ShakeTimeLeft -= Time.deltaTime;
		Vector3 lOffset = Vector3.zero;
		if (m_ShakeTimeLeft > 0.0f)
		{
			lOffset = new Vector3(Random.Range(-m_ShakeIntensity, m_ShakeIntensity), Random.Range(-m_ShakeIntensity, m_ShakeIntensity), 0.0f);
		}
		transform.localPosition = m_RestPosition + lOffset;
	}
}
