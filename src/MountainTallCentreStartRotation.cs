/*
 * Gives each instance a random yaw and a random height between 60 and 100 percent on Awake.
 */
using UnityEngine;

public class MountainTallCentreStartRotation : MonoBehaviour 
{
	void Awake () 
	{
		transform.rotation = Quaternion.Euler(0.0f, Random.Range(0, 360), 0.0f);
		transform.localScale = new Vector3(1.0f, Random.Range(0.6f, 1.0f), 1.0f);
	}
}
