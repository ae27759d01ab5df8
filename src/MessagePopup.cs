/*
 * A popup that the MessageManager shows for its message type, after the pattern of
 * UpdateAvailablePopup: it is ready whenever its message is queued and needs no setup.
 */
using MessageScreens;

public abstract class MessagePopup : UIScreen, IMessage
{
	protected static void QueueMessage(string pMessageType)
	{
		if (MessageManager.Instance != null)
		{
			MessageManager.Instance.CreateMessage(pMessageType);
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
