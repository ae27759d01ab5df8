// Stand-in for the Unity engine: Material (keeps its texture and colours; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private const string k_ColorName = "_Color";

		// Replaced, never changed in place, so a memberwise copy (Instantiate) shares no changes.
		private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public Material()
		{
		}

		public Material(Material pSource)
		{
			name = pSource.name;
			m_Colors = pSource.m_Colors;
			mainTexture = pSource.mainTexture;
			mainTextureOffset = pSource.mainTextureOffset;
		}

		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }

		public Color color
		{
			get
			{
				Color lColor;
				return m_Colors.TryGetValue(k_ColorName, out lColor) ? lColor : new Color(1f, 1f, 1f, 1f);
			}
			set { SetColor(k_ColorName, value); }
		}

		public void SetColor(string pName, Color pValue)
		{
			Dictionary<string, Color> lColors = new Dictionary<string, Color>(m_Colors);
			lColors[pName] = pValue;
			m_Colors = lColors;
		}
	}
}
