// Stand-in for NGUI: UIGrid and UITable lay out their active children in rows.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		int lIndex = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform lChild = transform.GetChild(i);
			if (!lChild.gameObject.activeSelf)
			{
				continue;
			}
			// This is always a horizontal arrangement in child order; NGUI's grid can also arrange
			// vertically and sort its children.
			int lColumn = maxPerLine > 0 ? lIndex % maxPerLine : lIndex;
			int lRow = maxPerLine > 0 ? lIndex / maxPerLine : 0;
			lChild.localPosition = new Vector3(lColumn * cellWidth, -lRow * cellHeight, 0f);
			lIndex++;
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns;

	// Each column is as wide as its widest widget and each row as tall as its tallest.
	public void Reposition()
	{
		List<Transform> lChildren = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).gameObject.activeSelf)
			{
				lChildren.Add(transform.GetChild(i));
			}
		}
		int lColumns = columns > 0 ? columns : System.Math.Max(lChildren.Count, 1);
		float[] lWidths = new float[lColumns];
		float[] lHeights = new float[lChildren.Count / lColumns + 1];
		for (int i = 0; i < lChildren.Count; i++)
		{
			// Sizes come only from a UIWidget on the child itself, with no padding; NGUI measures
			// the bounds of all of each child's widgets.
			UIWidget lWidget = lChildren[i].GetComponent<UIWidget>();
			if (lWidget != null)
			{
				lWidths[i % lColumns] = Mathf.Max(lWidths[i % lColumns], lWidget.width);
				lHeights[i / lColumns] = Mathf.Max(lHeights[i / lColumns], lWidget.height);
			}
		}
		float lY = 0f;
		for (int lRow = 0; lRow * lColumns < lChildren.Count; lRow++)
		{
			float lX = 0f;
			for (int lColumn = 0; lColumn < lColumns && lRow * lColumns + lColumn < lChildren.Count; lColumn++)
			{
				lChildren[lRow * lColumns + lColumn].localPosition = new Vector3(lX, lY, 0f);
				lX += lWidths[lColumn];
			}
			lY -= lHeights[lRow];
		}
	}
}
