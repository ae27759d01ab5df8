// Stand-in for the maker's library BrivaRo, crafting part: a craftable's definition.
namespace BrivaRo.Crafting
{
	public class Craftable
	{
		public string Name;
	}
}
