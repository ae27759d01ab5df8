/*
 * The friends leaderboard, opened from the main menu.
 */
public class FriendsLeaderboard : UISingletonScreen<FriendsLeaderboard>
{
	protected override string m_ScreenName
	{
		get
		{
			return "FriendsLeaderboard";
		}
	}
}
