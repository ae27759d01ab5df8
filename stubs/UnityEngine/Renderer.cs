// Stand-in for the Unity engine: Renderer, MeshRenderer, SkinnedMeshRenderer (keep their materials; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Arrays are replaced, never changed in place, so a memberwise copy (Instantiate) shares no changes.
		private Material[] m_Materials = new Material[0];
		// The instances `materials` made for this renderer.
		private Material[] m_Instances = new Material[0];

		// Nothing is drawn: a renderer on an active object counts as seen.
		public bool isVisible
		{
			get { return gameObject.activeInHierarchy; }
		}

		public Material material
		{
			set
			{
				Material[] lMaterials = m_Materials.Length == 0 ? new Material[1] : sharedMaterials;
				lMaterials[0] = value;
				m_Materials = lMaterials;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}

		// Gives each shared material its own copy for this renderer, made the first time.
		public Material[] materials
		{
			get
			{
				Material[] lMaterials = sharedMaterials;
				List<Material> lInstances = new List<Material>(m_Instances);
				for (int i = 0; i < lMaterials.Length; i++)
				{
					if (lMaterials[i] != null && !lInstances.Contains(lMaterials[i]))
					{
						lMaterials[i] = new Material(lMaterials[i]);
						lInstances.Add(lMaterials[i]);
					}
				}
				m_Materials = lMaterials;
				m_Instances = lInstances.ToArray();
				return sharedMaterials;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; }
		public Transform rootBone { get; set; }
		public Transform[] bones { get; set; }
	}
}
