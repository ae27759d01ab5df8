/*
 * The game's controller: whether the player has finished the tutorial.
 */
public partial class GameController : SingletonMonoBehaviour<GameController>
{
	public bool tutorialComplete;
}
