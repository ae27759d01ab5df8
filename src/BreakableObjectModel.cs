/*
 * A track object the kart breaks; its collision is a BreakableObjectCollision.
 */
public class BreakableObjectModel : TrackObjectModel
{
	public BreakableObjectCollision breakableObjectCollision
	{
		get { return trackObjectCollision as BreakableObjectCollision; }
	}
}
