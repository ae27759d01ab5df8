// Stand-in for the rating-prompt plugin: remembers that the user has rated, so it asks no more.
public static class RateThisApp
{
	public static bool HasRated { get; set; }

	public static void UserHasRated()
	{
		HasRated = true;
	}
}
