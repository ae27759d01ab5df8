/*
 * The game's controller: whether the player has finished the tutorial, and isTrackIntitialised,
 * which the track scripts wait for and which becomes true once PrepareTrackForEndless has prepared
 * the track.
 */
using System;
using System.Collections;

public class GameController : SingletonMonoBehaviour<GameController>
{
	public delegate void backButtonDelegate();

	public bool tutorialComplete;

	public bool isTrackIntitialised { get; private set; }

	/// <summary>
	/// Stepped as a coroutine: the track is prepared over a frame, then reported done.
	/// </summary>
	public IEnumerator PrepareTrackForEndless(Action<float> pOnProgress, Action pOnComplete)
	{
		isTrackIntitialised = false;
		yield return null;
		isTrackIntitialised = true;
		if (pOnProgress != null)
		{
			pOnProgress(1.0f);
		}
		if (pOnComplete != null)
		{
			pOnComplete();
		}
	}
}
