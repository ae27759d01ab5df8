/*
 * Shows the daily word in 3D text: the letters picked up so far, and a '_' for each letter still
 * to collect.
 */
using UnityEngine;

public class DailyWord3DDisplay : MonoBehaviour
{
	[SerializeField] private TextMesh m_Text;

	private string m_Word = "";
	private int m_Progress;

	public void SetWord(string pWord)
	{
		m_Word = pWord;
		Refresh();
	}

	public void SetWordProgress(int pProgress)
	{
		m_Progress = pProgress;
		Refresh();
	}

	private void Refresh()
	{
		int lShown = Mathf.Clamp(m_Progress, 0, m_Word.Length);
		m_Text.text = m_Word.Substring(0, lShown) + new string('_', m_Word.Length - lShown);
	}
}
