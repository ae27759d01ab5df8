/*
 * Holds the sale currently pushed to the player (null when none). MarkAsSeen records it as seen
 * in the user settings and stops pushing it.
 */
using FuzzNetClient.Store.Core;

public class PushSaleMgr : SingletonMonoBehaviour<PushSaleMgr>
{
	public StoreItem activeSale;

	public void MarkAsSeen()
	{
		User.Instance.SetSetting( "PushSaleSeen_" + activeSale.ItemId, 1 );
		activeSale = null;
	}
}
