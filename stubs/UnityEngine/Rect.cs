// Stand-in for the Unity engine: Rect, a 2D rectangle.
namespace UnityEngine
{
	public struct Rect
	{
	}
}
