/*
 * The trigger of a track object: raises OnTriggerBreakEvent when the player's kart (tagged "Kart")
 * enters it.
 */
using System;
using UnityEngine;

public class TrackObjectCollision : MonoBehaviour
{
	public event Action<TrackObjectCollision, Collider> OnTriggerBreakEvent;

	public void OnTriggerEnter(Collider pOther)
	{
		if (pOther.tag == "Kart")
		{
			Break(pOther);
		}
	}

	protected virtual void Break(Collider pOther)
	{
		if (OnTriggerBreakEvent != null)
		{
			OnTriggerBreakEvent(this, pOther);
		}
	}
}
