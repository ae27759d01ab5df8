/*
 * Shows a dirt splash UI panel and credits an achievement and a mission when the player breaks
 * this mound. The collision handler is hooked only while the BreakableObjectModel is applied to
 * the track and unhooked when it is removed.
 */
using UnityEngine;

[RequireComponent(typeof(BreakableObjectModel))]
public class DirtMound : MonoBehaviour
{

    private BreakableObjectModel model;
    public string panelName;


    // Use this for initialization
    public void Awake ()
    {
        model = gameObject.GetComponent<BreakableObjectModel>();

        // These two subscriptions are made once per instance in Awake and are not removed here.
        model.OnAppliedToTrack += OnAppliedToTrack;
        model.OnRemovedFromTrack += OnRemovedFromTrack;
    }


    private void OnAppliedToTrack (TrackObjectModel pCaller)
    {
        model.breakableObjectCollision.OnBreakableCollision += OnBreakableCollision;        
    }


    private void OnRemovedFromTrack (TrackObjectModel pCaller)
    {
        model.breakableObjectCollision.OnBreakableCollision -= OnBreakableCollision;
    }


    private void OnBreakableCollision (BreakableObjectCollision pSender)
    {
        UIPanel lDirtPanel = SingletonMonoBehaviour<UI>.Instance.GetPanel(panelName);
        // Turning the panel off and then on restarts it even if it is already showing.
        lDirtPanel.gameObject.SetActive(false);
        lDirtPanel.gameObject.SetActive(true);
        
        SingletonMonoBehaviour<FFAchievementManager>.Instance.CompleteChallengeTriple(FFAchievementManager.Slugs.A_BlindAmbition, "Rank{0}_BlindAmbition");
        SingletonMonoBehaviour<MissionManager>.Instance.IncrementMissionScore(Mission.EObjectiveType.k_dirt, 1);
    }
}
