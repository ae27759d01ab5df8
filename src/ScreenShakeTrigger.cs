/*
 * Shake triggers a camera shake only when this object is ahead of the player's floor and closer
 * than m_Distance, with intensity falling linearly with distance. With distance 50 and intensity
 * 1, an object 10 units ahead shakes at 0.8.
 */
using UnityEngine;

public class ScreenShakeTrigger : MonoBehaviour 
{
    public float m_Time = 0.5f;
    public float m_Intensity = 1f;
    public float m_Distance = 50f;
   
    public void Shake () 
	{
	    if (transform.position.z > SingletonMonoBehaviour<HugoController>.Instance.m_FloorTransform.position.z)
	    {
	        float lDistance = transform.position.z - SingletonMonoBehaviour<HugoController>.Instance.m_FloorTransform.position.z;
	        if (lDistance < m_Distance)
	        {
	            SingletonMonoBehaviour<CameraController>.Instance.DoCamersShake(m_Time, m_Intensity*(1 - (1/m_Distance)*lDistance));
	        }
	    }
	}

}
