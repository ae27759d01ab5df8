// Stand-in for the ResourceMan asset loader: loads a theme's asset through Resources from under the settings' root.
using UnityEngine;

namespace ResourceMan
{
	public class ResMan
	{
		// Set by the host at start-up, as the library does from the game's settings.
		public static ResMan Instance;

		private readonly IResManSettings m_Settings;

		public ResMan(IResManSettings pSettings)
		{
			m_Settings = pSettings;
		}

		// The asset lives at <root>/<theme>/<assetPath>; Resources paths start after the root's "Resources" folder.
		public T LoadObjectWithContext<T>(Context pContext, string pAssetPath) where T : Object
		{
			string lRoot = m_Settings.GetResourcesRoot();
			int lIndex = lRoot.LastIndexOf("Resources");
			string lPath = (lIndex < 0 ? lRoot : lRoot.Substring(lIndex + "Resources".Length)) + "/" + pContext + "/" + pAssetPath;
			return Resources.Load<T>(lPath.TrimStart('/'));
		}
	}
}
