/*
 * Rarity of a crafting ingredient; the names are the rarity strings of the store data's random
 * ingredient parts.
 */
namespace HugoCraftable
{
	public enum Rarity
	{
		Common,
		Uncommon,
		Rare,
		Epic,
		Legendary,
	}
}
