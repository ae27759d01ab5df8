// Stand-in for the Unity engine: Rect, a 2D rectangle.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float pX, float pY, float pWidth, float pHeight)
		{
			x = pX;
			y = pY;
			width = pWidth;
			height = pHeight;
		}
	}
}
