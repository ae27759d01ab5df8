/*
 * Each time the object is enabled it gets a random scale between 1.5 and 3 and a random spin about
 * its z axis, turned 180 degrees about y.
 */
using UnityEngine;

public class Crack : MonoBehaviour
{
	Transform m_Transform;

	void Awake ()
	{
		m_Transform = transform;
	}

	void OnEnable ()
	{
		// Set our random rotation and scale.
		m_Transform.localScale = Vector3.one * Random.Range(1.5f, 3f);
		m_Transform.localRotation = Quaternion.Euler(0f, 180f, Random.Range(0f, 360f));
	}
}
