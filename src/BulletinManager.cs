/*
 * Bulletins from the game server; giftList holds the gifts waiting for the player, read from the
 * server's "Gifts" list when the scene starts. OnBulletinsLoaded is raised each time a load brings
 * new bulletins.
 */
using System;
using System.Collections.Generic;
using FuzzNet;

public class BulletinManager : SingletonMonoBehaviour<BulletinManager>
{
	public List<string> giftList = new List<string>();

	public event Action OnBulletinsLoaded;

	private void Start()
	{
		List<object> lGifts = SafeDeserialisation.GetValueOrDefault<List<object>>(FuzzNetServer.ReadValues(FuzzNetServer.StaticDataFile), "Gifts");
		if (lGifts != null && lGifts.Count > 0)
		{
			giftList.AddRange(lGifts.ConvertAll(pGift => pGift.ToString()));
			if (OnBulletinsLoaded != null)
			{
				OnBulletinsLoaded();
			}
		}
	}
}
