/*
 * A shop screen of which one exists: Instance is set when it wakes and cleared when it is destroyed.
 */
public abstract class ShopBaseSingleton<T> : ShopBase where T : ShopBase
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
