// Stand-in for NGUI: UIGrid and UITable, which lay out their children only to be drawn (never here).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	public void Reposition()
	{
	}
}

public class UITable : MonoBehaviour
{
	public int columns;

	public void Reposition()
	{
	}
}
