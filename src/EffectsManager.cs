/*
 * Keeps the track's named effects states (each with the tint characters take in it).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectsManager : SingletonMonoBehaviour<EffectsManager>
{
	[Serializable]
	public class EffectsState
	{
		public string name;
		public Color characterTint;
	}

	public List<EffectsState> m_EffectsStates = new List<EffectsState>();

	public EffectsState FindEffectsState(string pName)
	{
		return m_EffectsStates.Find(lState => lState.name == pName);
	}
}
