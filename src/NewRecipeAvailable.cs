/*
 * The popup that announces a new crafting recipe, queued on each main menu visit.
 */
public class NewRecipeAvailable : MessagePopup
{
	protected override string m_ScreenName
	{
		get
		{
			return "NewRecipeAvailable";
		}
	}

	public static void CreateMessage()
	{
		QueueMessage("NewRecipeAvailable");
	}
}
