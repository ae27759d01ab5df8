// Stand-in for the ResourceMan asset loader: the theme an asset is looked up for.
namespace ResourceMan
{
	public class Context
	{
		private readonly string m_Theme;

		public Context(string pTheme)
		{
			m_Theme = pTheme;
		}

		public override string ToString()
		{
			return m_Theme;
		}
	}
}
