/*
 * Builds one shared StaticTrackServiceProvider on first use, holding the game, player, pickup and
 * particle manager singletons so other code, such as validation, can reach them through Get. The
 * services are looked up only on the first Get and never refreshed, so that call must come after
 * they exist. Any that are missing are logged as errors and stay null.
 */
using UnityEngine;

public class StaticTrackServiceProvider
{
    public HugoController playerController { get; private set; }
    public GameController gameController { get; private set; }
    public PickupManager pickupManager { get; private set; }
    public TrackParticleMgr trackParticleMgr { get; private set; }


    public StaticTrackServiceProvider() { }

    private static StaticTrackServiceProvider m_Instance;
    public static StaticTrackServiceProvider Get()
    {
        if (m_Instance == null)
        {
            m_Instance = new StaticTrackServiceProvider();
            m_Instance.GetServices();
        }
        return m_Instance;
    }

    private void GetServices()
    {
        gameController = SingletonMonoBehaviour<GameController>.Instance;
        playerController = SingletonMonoBehaviour<HugoController>.Instance;
        pickupManager = SingletonMonoBehaviour<PickupManager>.Instance;
        trackParticleMgr = SingletonMonoBehaviour<TrackParticleMgr>.Instance;

        if (gameController == null)
        {
            Debug.LogError("Expected gameController to be created by now");
        }

        if (playerController == null)
        {
            Debug.LogError("Expected hugoController to be created by now");
        }
        
        if (pickupManager == null)
        {
            Debug.LogError("Expected pickupManager to be created by now");
        }

        if (trackParticleMgr == null)
        {
            Debug.LogError("Expected trackParticleManager to be created by now");
        }
    }
}
