/*
 * A screen in which the MessageManager may show queued messages while it is the top screen.
 */
namespace MessageScreens
{
	public interface IMessageManagerSpace
	{
		bool AllowMessageManagerMessages { get; }
		string MessageManagerSpaceName { get; }
	}
}
