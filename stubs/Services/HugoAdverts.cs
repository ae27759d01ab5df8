// Stand-in for the ad service: every sector has an advert unless m_Available is cleared, and a shown advert ends with m_Result at once.
using System;
using BrivaRo.Adverts;

public class HugoAdverts : SingletonMonoBehaviour<HugoAdverts>
{
	public enum AdSector
	{
		MENU_OFFERS
	}

	public bool m_Available = true;

	public AdvertDisplayResult m_Result = AdvertDisplayResult.Success;

	public bool IsAdSectorAvailable(AdSector pSector)
	{
		return m_Available;
	}

	public void DisplayAdvert(AdSector pSector, Action<AdvertDisplayResult> pOnDone)
	{
		pOnDone(m_Available ? m_Result : AdvertDisplayResult.Failed);
	}
}
