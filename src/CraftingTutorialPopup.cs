/*
 * The popup that introduces crafting, queued on each main menu visit.
 */
using MessageScreens;

public class CraftingTutorialPopup : UISingletonScreen<CraftingTutorialPopup>, IMessage
{
	protected override string m_ScreenName
	{
		get
		{
			return "CraftingTutorial";
		}
	}

	public void CreateMessage()
	{
		if (MessageManager.Instance != null)
		{
			MessageManager.Instance.CreateMessage("CraftingTutorial");
		}
	}

	public void MessageSetup(MessageManager.MessageData pMsg)
	{
	}

	public bool ReadyToDisplayMessage()
	{
		return true;
	}

	public void OnMessageManagerWillShow()
	{
	}

	bool IMessage.IsScreenActive
	{
		get
		{
			return IsScreenActive;
		}
	}

	public void OnTestMessage(out object pMessageData)
	{
		pMessageData = null;
	}
}
