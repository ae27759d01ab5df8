/*
 * The track's particle effects, each registered by its prefab's name and pooled: m_PoolSize copies
 * of each are made in Awake and used in turn. PlayAtPoint places the next copy at a pose in world
 * space; PlayOnTransform places it on a transform, which it then follows. An unknown name is logged
 * and plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackParticleMgr : SingletonMonoBehaviour<TrackParticleMgr>
{
	[SerializeField] private ParticleSystem[] m_ParticlePrefabs;
	[SerializeField] private int m_PoolSize = 3;

	private Dictionary<string, ParticleSystem[]> m_Pools = new Dictionary<string, ParticleSystem[]>();
	private Dictionary<string, int> m_NextIndex = new Dictionary<string, int>();
	private List<string> m_ParticleNames = new List<string>();

	public override void Awake()
	{
		base.Awake();
		for (int i = 0; i < m_ParticlePrefabs.Length; i++)
		{
			ParticleSystem[] lPool = new ParticleSystem[m_PoolSize];
			for (int j = 0; j < m_PoolSize; j++)
			{
				lPool[j] = Instantiate(m_ParticlePrefabs[i]);
			}
			string lName = m_ParticlePrefabs[i].name;
			m_Pools[lName] = lPool;
			m_NextIndex[lName] = 0;
			m_ParticleNames.Add(lName);
		}
	}

	public List<string> GetParticleNames()
	{
		return m_ParticleNames;
	}

	public void PlayAtPoint(string pParticleName, Vector3 pPosition, Quaternion pRotation)
	{
		PlayOnTransform(pParticleName, null, pPosition, pRotation);
	}

	public void PlayOnTransform(string pParticleName, Transform pTarget, Vector3 pPosition, Quaternion pRotation)
	{
		ParticleSystem[] lPool;
		if (!m_Pools.TryGetValue(pParticleName, out lPool))
		{
			Debug.LogError("Unknown track particles: " + pParticleName);
			return;
		}
		int lIndex = m_NextIndex[pParticleName];
		m_NextIndex[pParticleName] = (lIndex + 1) % lPool.Length;
		ParticleSystem lParticles = lPool[lIndex];
		lParticles.transform.SetParent(pTarget);
		lParticles.transform.position = pPosition;
		lParticles.transform.rotation = pRotation;
		lParticles.Play();
	}

	/// <summary>
	/// An editor gizmo marking where an effect plays; nothing is drawn outside the editor.
	/// </summary>
	public static void DrawGizmoParticlePlaceholder(string pLabel, Transform pTransform, bool pSelected = true)
	{
	}
}
