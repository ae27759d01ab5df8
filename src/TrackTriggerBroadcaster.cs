/*
 * Declares a component with no members of its own.
 */
using UnityEngine;
using UnityEngine.Events;

public class TrackTriggerBroadcaster : MonoBehaviour
{
    
}
