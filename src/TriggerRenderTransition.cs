/*
 * Placed beside a transition trigger, names the effects state the trigger moves the track to.
 */
using UnityEngine;

public class TriggerRenderTransition : MonoBehaviour
{
	public string m_TransitionName;

	public static string GetTransitionName(Component pTrigger)
	{
		TriggerRenderTransition lTransition = pTrigger.GetComponent<TriggerRenderTransition>();
		return lTransition != null ? lTransition.m_TransitionName : null;
	}
}
