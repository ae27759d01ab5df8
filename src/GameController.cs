/*
 * The game's controller: whether the player has finished the tutorial, and isTrackIntitialised,
 * which the track scripts wait for and which becomes true once PrepareTrackForEndless has prepared
 * the track.
 */
using System;
using System.Collections;
using FuzzNetClient.Store.Core;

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

	/// <summary>
	/// The friends' scores come from the sign-in service, which has none here: nothing to collect.
	/// </summary>
	public void CheckCollectLeaderboard()
	{
	}

	/// <summary>
	/// Reloads the store fronts and their items from the store service.
	/// </summary>
	public void UpdateStoreData(bool pForce)
	{
		StoreManager.Instance.ReloadStoreData();
	}

	/// <summary>
	/// The intro cutscene drives Hugo until the run begins.
	/// </summary>
	public void GameIntro()
	{
		SingletonMonoBehaviour<HugoController>.Instance.ControlState = HugoController.Control.Cutscene;
	}

	/// <summary>
	/// The run begins: Hugo takes control of his vehicle.
	/// </summary>
	public void StartEndless()
	{
		SingletonMonoBehaviour<HugoController>.Instance.ControlState = HugoController.Control.Vehicle;
	}
}
