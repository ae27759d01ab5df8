// Stand-in for NGUI: rects, widgets, labels, sprites and panels keep their values; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	public void SetAnchor(GameObject go)
	{
		SetAnchor(go, 0, 0, 0, 0);
	}

	/// <summary>
	/// Only the targets and absolute offsets are stored, and nothing follows them; NGUI also sets
	/// relative offsets and updates the widget's rectangle from the target.
	/// </summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform lTarget = go != null ? go.transform : null;
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = lTarget;
		leftAnchor.absolute = left;
		bottomAnchor.absolute = bottom;
		rightAnchor.absolute = right;
		topAnchor.absolute = top;
	}
}

public class UIWidget : UIRect
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int maxLineCount;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIDrawCall
{
	public enum Clipping
	{
		None,
		SoftClip
	}
}

public class UIPanel : UIRect
{
	public int depth;
	public UIDrawCall.Clipping clipping;
	public Vector2 clipSoftness;
	private float m_Alpha = 1f;

	public override float alpha
	{
		get { return m_Alpha; }
		set { m_Alpha = value; }
	}

	// Bounds and draw calls exist only to be drawn, which the stand-in never does.
	public void Refresh()
	{
	}

	public void SetDirty()
	{
	}

	public void RebuildAllDrawCalls()
	{
	}

	public void Update()
	{
	}
}
