/*
 * When something enters this box trigger, looks up the effects state for the transition name
 * TriggerRenderTransition gives this trigger. It then starts a tint change to that state's
 * character tint over m_TransitionDistance units of track.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TrackTintTransitionTrigger : MonoBehaviour
{
    [SerializeField] private float m_TransitionDistance = 10;

    public void OnTriggerEnter(Collider other)
    {
        var lName = TriggerRenderTransition.GetTransitionName(this);
        if (lName != null)
        {
            var lState = SingletonMonoBehaviour<EffectsManager>.Instance.FindEffectsState(lName);
            SingletonMonoBehaviour<TrackTintMgr>.Instance.SetColor(lState.characterTint, m_TransitionDistance);
        }
    }
}
