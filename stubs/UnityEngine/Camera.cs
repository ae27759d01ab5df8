// Stand-in for the Unity engine: Camera (renders nothing), its target texture and Camera.main.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public RenderTexture targetTexture { get; set; }

		// Draws nothing.
		public void Render()
		{
		}

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject lObject in PlayerLoop.Objects)
				{
					if (!lObject.activeInHierarchy || lObject.tag != "MainCamera")
					{
						continue;
					}
					Camera lCamera = lObject.GetComponent<Camera>();
					if (lCamera != null && lCamera.enabled)
					{
						return lCamera;
					}
				}
				return null;
			}
		}
	}
}
