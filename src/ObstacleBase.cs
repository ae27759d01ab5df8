/*
 * Base class whose empty virtual hook subclasses can override for kart collisions.
 */
using UnityEngine;

public class ObstacleBase : MonoBehaviour
{
    public virtual void OnCollidedWithKart()
    {
    }
}
