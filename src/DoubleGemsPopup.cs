/*
 * The double gems offer, opened from the main menu's IAP test button.
 */
public class DoubleGemsPopup : UISingletonScreen<DoubleGemsPopup>
{
	protected override string m_ScreenName
	{
		get
		{
			return "DoubleGems";
		}
	}
}
