/*
 * A popup that tells the player an item is within reach; the main menu holds two, the can-afford
 * and the item promo popups, each with its own panel and message type.
 */
using UnityEngine;

public class CanAffordPopup : MessagePopup
{
	[SerializeField]
	private string m_PanelName = "CanAfford";

	[SerializeField]
	private string m_MessageType = "CanAfford";

	protected override string m_ScreenName
	{
		get
		{
			return m_PanelName;
		}
	}

	public void CreateMessage()
	{
		QueueMessage(m_MessageType);
	}
}
