/*
 * The goals screen, opened from the main menu.
 */
public class GoalsMenu : UISingletonScreen<GoalsMenu>
{
	protected override string m_ScreenName
	{
		get
		{
			return "Goals";
		}
	}
}
