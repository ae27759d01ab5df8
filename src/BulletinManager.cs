/*
 * Bulletins from the game server; giftList holds the gifts waiting for the player.
 * OnBulletinsLoaded is raised each time a load brings new bulletins.
 */
using System;
using System.Collections.Generic;

public class BulletinManager : SingletonMonoBehaviour<BulletinManager>
{
	public List<string> giftList = new List<string>();

	public event Action OnBulletinsLoaded;
}
