// Stand-in for the Curvy splines asset: the baked (cached) form of a spline.
public interface ICurvyBaked
{
}
