/*
 * The settings screen, opened from the main menu.
 */
public class SettingsScreen : UISingletonScreen<SettingsScreen>
{
	protected override string m_ScreenName
	{
		get
		{
			return "Settings";
		}
	}
}
