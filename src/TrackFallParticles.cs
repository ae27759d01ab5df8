/*
 * Plays every particle system under the listed objects when a Kart-tagged collider enters, and
 * does not fire again until a Kart-tagged collider exits.
 */
using UnityEngine;

[System.Obsolete("Can we delete this")]
public class TrackFallParticles : MonoBehaviour
{
	public ParticleSystem[] trackParticles;	
	private bool lTriggerSwitch = true;
	void OnTriggerEnter(Collider other)
	{
		if( other.tag == "Kart" && lTriggerSwitch)
		{
			lTriggerSwitch = false;
		
			for (int i=0; i < trackParticles.Length ; i++)
			{
			    if (trackParticles[i] != null)
			    {
				    // GetComponentsInChildren includes the listed system itself as well as its
				    // children.
				    ParticleSystem[] lChildrenSystems = trackParticles[i].gameObject.GetComponentsInChildren<ParticleSystem>();
				    for( int j = 0; j < lChildrenSystems.Length; j++ )
				    {
						lChildrenSystems[j].Play();
				    }
			    }
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if( other.tag == "Kart")
			lTriggerSwitch = true;
	}
	
}
