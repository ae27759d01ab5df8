/*
 * Settings for random idle twitches: a delay range, the twitch animation names, and the idle
 * animation they play over.
 */
using System;
using UnityEngine;

[Serializable]
public class TwitchInfo
{
	public float RandomTIme()
	{
		return UnityEngine.Random.Range(this.m_MinTime, this.m_MaxTime);
	}

	public float m_MinTime;

	public float m_MaxTime;

	public string[] m_TwitchList;

	public string m_IdleAnimation = string.Empty;
}
