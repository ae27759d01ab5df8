/*
 * The interstitial shown over the main menu, queued on each main menu visit.
 */
public class MainMenuInterstitialMessage : MessagePopup
{
	protected override string m_ScreenName
	{
		get
		{
			return "MainMenuInterstitial";
		}
	}

	public static void CreateMessage()
	{
		QueueMessage("MainMenuInterstitial");
	}
}
