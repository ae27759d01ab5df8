/*
 * A spline of a track section, reaching the track system that keeps the baked splines through its
 * section.
 */
public class TrackRefSpline : CurvySpline
{
	public TrackSection owner;
}

public class TrackSection : UnityEngine.MonoBehaviour
{
	public TrackSystem owner;
}

public class TrackSystem : UnityEngine.MonoBehaviour
{
	public ICurvyBaked GetCachedSpline(CurvySpline pSpline)
	{
		return pSpline;
	}
}
