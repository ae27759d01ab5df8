/*
 * Editor switches for the track scripts.
 */
public static class TrackSystemHelper
{
	public static bool hideTrackGizmos;
}
