/*
 * The character screen: one page each for outfits, trolleys and boosts; the main menu opens it on
 * one of them.
 */
using UnityEngine;

public class Character : UISingletonScreen<Character>
{
	[SerializeField]
	private GameObject m_OutfitPage;

	[SerializeField]
	private GameObject m_TrolleyPage;

	[SerializeField]
	private GameObject m_BoostPage;

	protected override string m_ScreenName
	{
		get
		{
			return "Character";
		}
	}

	public void ShowOutfitScreen()
	{
		ShowPage(m_OutfitPage);
	}

	public void ShowTrolleyScreen()
	{
		ShowPage(m_TrolleyPage);
	}

	public void ShowBoostScreen()
	{
		ShowPage(m_BoostPage);
	}

	private void ShowPage(GameObject pPage)
	{
		m_OutfitPage.SetActive(pPage == m_OutfitPage);
		m_TrolleyPage.SetActive(pPage == m_TrolleyPage);
		m_BoostPage.SetActive(pPage == m_BoostPage);
		ShowMenu();
	}
}
