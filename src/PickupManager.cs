/*
 * The track's pickup manager, looked up by StaticTrackServiceProvider.
 */
public class PickupManager : SingletonMonoBehaviour<PickupManager>
{
}
