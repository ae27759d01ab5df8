/*
 * The crafting page, opened from the main menu.
 */
public class CraftingPage : UISingletonScreen<CraftingPage>
{
	protected override string m_ScreenName
	{
		get
		{
			return "Crafting";
		}
	}
}
