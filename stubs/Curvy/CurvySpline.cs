// Stand-in for the Curvy splines asset: a spline component, which here is also its own baked form (no geometry).
using UnityEngine;

public class CurvySpline : MonoBehaviour, ICurvyBaked
{
}
