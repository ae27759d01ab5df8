/*
 * The popup that asks the player to allow notifications, queued on each main menu visit.
 */
public class NotificationsUpsellPopup : MessagePopup
{
	protected override string m_ScreenName
	{
		get
		{
			return "NotificationsUpsell";
		}
	}

	public static void CreateMessage()
	{
		QueueMessage("NotificationsUpsell");
	}
}
