/*
 * A message panel that the MessageManager sets up, asks whether it is ready and shows.
 */
namespace MessageScreens
{
	public interface IMessage
	{
		void MessageSetup(MessageManager.MessageData pMsg);
		bool ReadyToDisplayMessage();
		void OnMessageManagerWillShow();
		void OnTestMessage(out object pMessageData);
		bool IsScreenActive { get; }
	}
}
