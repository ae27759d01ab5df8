/*
 * The popup that announces new content, queued on each main menu visit.
 */
public class NewContent : MessagePopup
{
	protected override string m_ScreenName
	{
		get
		{
			return "NewContent";
		}
	}

	public void CreateMessage()
	{
		QueueMessage("NewContent");
	}
}
