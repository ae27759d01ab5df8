/*
 * A pooled object the track places along its pieces. The track calls ApplyToTrack when it places
 * the object and RemoveFromTrack when it takes it back; scripts beside it listen to the two events.
 */
using System;
using UnityEngine;

public class TrackObjectModel : MonoBehaviour
{
	public event Action<TrackObjectModel> OnAppliedToTrack;
	public event Action<TrackObjectModel> OnRemovedFromTrack;

	public TrackObjectCollision trackObjectCollision;

	public void ApplyToTrack()
	{
		if (OnAppliedToTrack != null)
		{
			OnAppliedToTrack(this);
		}
	}

	public void RemoveFromTrack()
	{
		if (OnRemovedFromTrack != null)
		{
			OnRemovedFromTrack(this);
		}
	}
}
