// Stand-in for the Unity engine: immediate-mode GUI, GUILayout and Gizmos (draw nothing; no button is ever clicked).
namespace UnityEngine
{
	public class GUI
	{
		public static void DragWindow()
		{
		}
	}

	public class GUILayout
	{
		public static void BeginVertical(GUIStyle pStyle, params GUILayoutOption[] pOptions)
		{
		}

		public static void EndVertical()
		{
		}

		public static void Label(string pText, params GUILayoutOption[] pOptions)
		{
		}

		public static void Space(float pPixels)
		{
		}

		/// <summary>
		/// Returns the given index unchanged; Unity returns the index of the cell the user clicks.
		/// </summary>
		public static int SelectionGrid(int pSelected, string[] pTexts, int pXCount, params GUILayoutOption[] pOptions)
		{
			return pSelected;
		}

		public static bool Button(string pText, params GUILayoutOption[] pOptions)
		{
			return false;
		}
	}

	public class GUIStyle
	{
		public static implicit operator GUIStyle(string pStyleName)
		{
			return new GUIStyle();
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public class Gizmos
	{
		public static void DrawLine(Vector3 pFrom, Vector3 pTo)
		{
		}
	}
}
