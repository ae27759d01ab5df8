/*
 * A sparkle that spins while enabled; ResetRazzleDazzle turns it back to its start.
 */
using UnityEngine;

public class RazzleDazzle : MonoBehaviour
{
	[SerializeField]
	private float m_DegreesPerSecond = 90f;

	private float m_Angle;

	void Update()
	{
		m_Angle += m_DegreesPerSecond * Time.deltaTime;
		transform.localRotation = Quaternion.Euler(0f, 0f, m_Angle);
	}

	public void ResetRazzleDazzle()
	{
		m_Angle = 0f;
		transform.localRotation = Quaternion.identity;
	}

	public void SetActive(bool pActive)
	{
		gameObject.SetActive(pActive);
	}
}
