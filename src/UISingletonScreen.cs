/*
 * A screen of which one exists: Instance is set when it wakes and cleared when it is destroyed.
 */
using UnityEngine;

public abstract class UISingletonScreen<T> : UIScreen where T : UIScreen
{
	public static T Instance { get; private set; }

	public virtual void Awake()
	{
		Instance = this as T;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
