// Stand-in for the rating-prompt plugin: remembers in HasRated that the user has rated.
public static class RateThisApp
{
	public static bool HasRated { get; set; }

	public static void UserHasRated()
	{
		HasRated = true;
	}
}
