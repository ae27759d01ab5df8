/*
 * The UI layer a cutscene screen effect draws on.
 */
public enum UILayer
{
	Background,
	Foreground
}
