/*
 * Marks a serialized string field as a localisation key, for the Inspector.
 */
using UnityEngine;

[System.AttributeUsage( System.AttributeTargets.Field )]
public class UILocalisationAttribute : PropertyAttribute
{
}
