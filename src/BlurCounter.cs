/*
 * Counts a score label up to a target over a set time, dimming the main label and mirroring each
 * value into blur labels while start and loop sounds play. CountUp starts two coroutines, one
 * stepping the number and one switching from the start sound to the loop sound. Both end in
 * ShowCompleteScore, which stops them, shows the target at normal alpha, hides blurs and sounds
 * and runs the completion callback. CompleteCountInstant jumps straight to that end.
 */
using UnityEngine;
using System.Collections;
using System;


public class BlurCounter : MonoBehaviour
{
	[SerializeField]
	[Header("-= Score Labels =-")]
	private UILabel			m_PrimaryLabel;
	[SerializeField]
	private UILabel[]		m_BlurLabels;


	[SerializeField, Header("-= Alpha Controls =-"), Range(0f,1f)]
	private float 			m_AlphaNormal;
	[SerializeField, Range(0f,1f)]
	private float 			m_AlphaCounting;
	[SerializeField, Header("-= Audio =-")]
	private AudioSource		m_ScoreCountStart;
	[SerializeField]
	private AudioSource		m_ScoreCountLoop;


	private Action			m_OnComplete;
	private int				m_FromValue;
	private int 			m_ToValue;
	private float 			m_OverTime;
	private int				m_Steps;
	private bool			m_Counting;

	public void ShowValue (int lValue)
	{
		// Show our target score.
		m_PrimaryLabel.alpha = m_AlphaNormal;
		m_PrimaryLabel.text = lValue.ToString();

		// Hide our blurs.
		for (int lA = 0; lA < m_BlurLabels.Length; lA++)
			m_BlurLabels[lA].gameObject.SetActive(false);
	}

	public void CountUp(int lFromValue, int lToValue, float lOverTime, Action lOnComplete, int lSteps = 50)
	{
		if (m_PrimaryLabel == null)
		{
			Debug.LogError("Unable to count value without a primary value label.");
			return;
		}

		m_OnComplete = lOnComplete;
		m_FromValue = lFromValue;
		m_ToValue = lToValue;
		m_OverTime = lOverTime;
		m_Steps = lSteps;
		m_Counting = true;

		// A zero or negative duration skips the animation and shows the target at once, still
		// invoking the callback.
		if (lOverTime > 0)
		{
			StartCoroutine("_Counting");
			StartCoroutine("_CountAudio");
		}
		else
			ShowCompleteScore();
	}

	private IEnumerator _Counting()
	{
		// Show Primary alpha at Lower
		m_PrimaryLabel.alpha = m_AlphaCounting;
		for (int lA = 0; lA < m_BlurLabels.Length; lA++)
		{
			m_BlurLabels[lA].gameObject.SetActive(true);
		}


		// Step size comes from the range over at most m_Steps steps: counting 0 to 1000 over 2
		// seconds in 50 steps gives steps of 20 every 0.04 seconds, and a range of 10 gives 10
		// steps of 1.
		var lSteps = Mathf.Min(m_ToValue - m_FromValue, m_Steps);
		var lInc = Mathf.CeilToInt(Mathf.Max((m_ToValue - m_FromValue) / (float)lSteps, 1));
		var lScore = m_FromValue;
		var lTimeIncrement = m_OverTime / lSteps;
		while (lScore < m_ToValue)
		{
			// Clamped so the last step lands exactly on the target.
			lScore = Mathf.Min(lScore + lInc, m_ToValue);
			m_PrimaryLabel.text = lScore.ToString();
			for (int lBlurIndex = 0; lBlurIndex < m_BlurLabels.Length; lBlurIndex++)
			{
				m_BlurLabels[lBlurIndex].text = m_PrimaryLabel.text;
			}
			yield return new WaitForSeconds(lTimeIncrement);
		}

		ShowCompleteScore();
	}

	private IEnumerator _CountAudio()
	{
		if (m_ScoreCountStart != null)
			m_ScoreCountStart.gameObject.SetActive(true);

		var lTime = 0f;
		while (m_Counting)
		{
			lTime += Time.deltaTime;
			// Once the start clip's length has elapsed (at once without a start sound), the start
			// sound is switched off and the loop sound on; this is repeated each frame until
			// counting stops.
			if (m_ScoreCountStart == null || lTime >= m_ScoreCountStart.clip.length)
			{
				if (m_ScoreCountStart != null)
					m_ScoreCountStart.gameObject.SetActive(false);

				if (m_ScoreCountLoop != null)
					m_ScoreCountLoop.gameObject.SetActive(true);
			}


			yield return null;
		}
	}

	/// <summary>
	/// Passing false drops the stored callback so it does not run.
	/// </summary>
	public void CompleteCountInstant (bool lUseCallback)
	{
		if (!lUseCallback)
			m_OnComplete = null;

		ShowCompleteScore();
	}

	private void ShowCompleteScore ()
	{
		// Stops both coroutines, so calling this early cancels the count.
		StopAllCoroutines();

		if (m_ScoreCountStart != null)
			m_ScoreCountStart.gameObject.SetActive(false);

		if (m_ScoreCountLoop != null)
			m_ScoreCountLoop.gameObject.SetActive(false);

		m_PrimaryLabel.text = m_ToValue.ToString();
		m_PrimaryLabel.alpha = m_AlphaNormal;
		for (int lBlurIndex = 0; lBlurIndex < m_BlurLabels.Length; lBlurIndex++)
		{
			m_BlurLabels[lBlurIndex].gameObject.SetActive(false);
		}

		m_Counting = false;
		if (m_OnComplete != null)
			m_OnComplete.Invoke();
	}

}
