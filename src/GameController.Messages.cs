/*
 * GameController's back-button callback type, which screens keep to restore the previous handler.
 */
public partial class GameController
{
	public delegate void backButtonDelegate();
}
