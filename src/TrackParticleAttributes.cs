/*
 * Inspector attributes of the track scripts: TrackParticleName marks a string field that names a
 * TrackParticleMgr effect, EnumFlags shows an enum field as a set of flags. Nothing is drawn here.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class TrackParticleNameAttribute : PropertyAttribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public class EnumFlagsAttribute : PropertyAttribute
{
	public EnumFlagsAttribute(Type pEnumType)
	{
	}
}
