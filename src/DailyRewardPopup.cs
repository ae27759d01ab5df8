/*
 * The daily reward popup, queued on each main menu visit.
 */
public class DailyRewardPopup : MessagePopup
{
	protected override string m_ScreenName
	{
		get
		{
			return "DailyReward";
		}
	}

	public void CreateMessage()
	{
		QueueMessage("DailyReward");
	}
}
