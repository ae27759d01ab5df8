/*
 * The user's cloud save: what the game must do after comparing the device's save with the cloud's.
 */
public class FFCloudUser
{
	public enum eCloudActionRequired
	{
		eNone,
		eDownload
	}
}
