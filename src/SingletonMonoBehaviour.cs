/*
 * Base of the game's managers: Instance is the live object of type T, set when it wakes and
 * cleared when it is destroyed; it is null while none exists and is never created on demand.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance { get; private set; }

	public virtual void Awake()
	{
		Instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
