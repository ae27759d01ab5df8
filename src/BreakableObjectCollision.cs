/*
 * The trigger of a breakable track object: the kart entering it breaks the object and raises
 * OnBreakableCollision.
 */
using System;
using UnityEngine;

public class BreakableObjectCollision : TrackObjectCollision
{
	public event Action<BreakableObjectCollision> OnBreakableCollision;

	protected override void Break(Collider pOther)
	{
		base.Break(pOther);
		if (OnBreakableCollision != null)
		{
			OnBreakableCollision(this);
		}
	}
}
