/*
 * The crafting-complete popup, as far as the crafting timer uses it: NeedToSee stays true while a
 * finished craft still has to be shown to the player.
 */
public class CraftingCompletePopup
{
	public static bool NeedToSee { get; set; }
}
