/*
 * The popup that invites the player to log in with Facebook, opened from the main menu.
 */
public class FacebookUpsellPopup : UISingletonScreen<FacebookUpsellPopup>
{
	protected override string m_ScreenName
	{
		get
		{
			return "FacebookUpsell";
		}
	}
}
