/*
 * The track's pickup manager, looked up by StaticTrackServiceProvider.
 */
public class PickupManager : SingletonMonoBehaviour<PickupManager>
{
	/// <summary>
	/// Shows again every pickup under the manager, those picked up in the last run too.
	/// </summary>
	public void PreparePickups()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
	}
}
