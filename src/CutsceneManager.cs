/*
 * Plays the game's cutscenes: each is a USSequencer on a child object named after it. One plays at
 * a time; CurrentCutscene names it and is empty once it is stopped.
 */
using UnityEngine;
using WellFired;

public class CutsceneManager : SingletonMonoBehaviour<CutsceneManager>
{
	private USSequencer m_Sequencer;

	public string CurrentCutscene { get; private set; } = string.Empty;

	// Stops the current cutscene and plays pName from its start.
	public void PlayCutscene(string pName, bool pUnusedA, bool pUnusedB)
	{
		StopCutscene();
		foreach (USSequencer lSequencer in GetComponentsInChildren<USSequencer>(true))
		{
			if (lSequencer.name == pName)
			{
				m_Sequencer = lSequencer;
				CurrentCutscene = pName;
				m_Sequencer.Play();
				return;
			}
		}
	}

	public void SetCutsceneTime(float pSeconds)
	{
		if (m_Sequencer != null)
		{
			m_Sequencer.SetPlaybackTime(pSeconds);
		}
	}

	public void PauseCutscene()
	{
		if (m_Sequencer != null)
		{
			m_Sequencer.Pause();
		}
	}

	public void ResumeCutscene()
	{
		if (m_Sequencer != null)
		{
			m_Sequencer.Play();
		}
	}

	public void StopCutscene()
	{
		if (m_Sequencer != null)
		{
			m_Sequencer.Stop();
			m_Sequencer = null;
		}
		CurrentCutscene = string.Empty;
	}
}
