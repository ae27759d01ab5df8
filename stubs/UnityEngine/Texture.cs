// Stand-in for the Unity engine: Texture, Texture2D, RenderTexture and Mesh (hold no pixels or vertices).
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int pWidth, int pHeight, int pDepth)
		{
		}

		public bool Create()
		{
			return true;
		}

		public void DiscardContents()
		{
		}
	}

	public class Mesh : Object
	{
	}
}
