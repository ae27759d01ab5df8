/*
 * Today's daily word: the word being collected, how many of its letters are picked up, and whether
 * today's word is complete.
 */
public class LetterPickupManager : SingletonMonoBehaviour<LetterPickupManager>
{
	public string CurrentWord { get; set; }
	public int Progress { get; set; }
	public bool TodayComplete { get; set; }

	public bool WordActive
	{
		get { return !string.IsNullOrEmpty(CurrentWord); }
	}

	/// <summary>
	/// The daily word's letters are collected within one run: each run starts with none.
	/// </summary>
	public void ResetPerRunValues()
	{
		Progress = 0;
	}
}
