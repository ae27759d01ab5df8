/*
 * Drives a trolley animation that leans toward the player's lane. The first time the player's
 * floor position comes within 25 units in z, the handler picks Left, Center or Right by comparing
 * the player's x with its own. It does this again whenever the player reports a finished lane
 * change. ChangeDirection fades out of the current lean and queues the matching in and cycle
 * clips, so any state can reach any other. OnEnable returns everything to the centre cycle.
 */
using UnityEngine;

public class CrocoTrolleyHandler : MonoBehaviour
{
    private enum eDirection
    {
        Center,
        Left,
        Right,
    }

    public Animation m_CrocoAnimation;

    /// <summary>
    /// The lean the animation is in now. ChangeDirection compares the new lean with it to choose
    /// transition clips.
    /// </summary>
    private eDirection m_Direction;
    /// <summary>
    /// Set once the distance check in Update has fired. It stops Update from rechecking each frame,
    /// and later changes then come only from the lane-change callback.
    /// </summary>
    private bool m_InRange = false;

   
	void Start ()
	{
	    // Subscribes in Start, so the HugoController singleton must exist by then.
	    SingletonMonoBehaviour<HugoController>.Instance.CharacterActionCallback += CharacterActionCallback;
	}

	void OnDestroy ()
	{
	    if (SingletonMonoBehaviour<HugoController>.Instance != null)
	    {
	        SingletonMonoBehaviour<HugoController>.Instance.CharacterActionCallback -= CharacterActionCallback;
	    }
	}
	
	void Update () 
	{
	    if (!m_InRange)
	    {
            // Example: object z 130 and player z 110 give 20, which is in range. A player already
            // past the object gives a negative difference, which also counts as in range.
            if (transform.position.z - SingletonMonoBehaviour<HugoController>.Instance.FloorPosition.z < 25)
	        {
	            ChangeDirection(SingletonMonoBehaviour<HugoController>.Instance.FloorPosition.x);

                m_InRange = true;
            }
	    }
	}

    void OnEnable()
    {
        if (m_CrocoAnimation != null)
        {
            m_CrocoAnimation.Play("Trolley_Cycle");
        }
        m_InRange = false;
        m_Direction = eDirection.Center;
    }

    private void CharacterActionCallback(HugoController.eAction lAction)
    {
        switch (lAction)
        {
            case HugoController.eAction.LaneChangeComplete:
                if ((transform.position.z - SingletonMonoBehaviour<HugoController>.Instance.FloorPosition.z) < 25)
                {
                    ChangeDirection(SingletonMonoBehaviour<HugoController>.Instance.FloorPosition.x);
                }

                break;
            default:
                break;
        }
    }

    void ChangeDirection(float lLane)
    {
        eDirection lNewDirection = eDirection.Center;

        // A 0.5 dead zone around the object's x. For object x 0, a lane at 1 gives Right, a lane
        // at -1 gives Left, and a lane at 0.3 stays Center.
        if (lLane - 0.5f > transform.position.x)
        {
            lNewDirection = eDirection.Right;
        }
        else if (lLane + 0.5f < transform.position.x) 
        {
            lNewDirection = eDirection.Left;
        }

        switch (m_Direction)
        {
            // Left to Right fades out of the left lean, then plays the right in clip and right
            // cycle in queue order.
            case eDirection.Left:
                switch (lNewDirection)
                {
                    case eDirection.Left:
                        break;
                    case eDirection.Center:
                        m_CrocoAnimation.CrossFade("Trolley_LeftCycle_Out");
                        m_CrocoAnimation.PlayQueued("Trolley_Cycle");
                        break;
                    case eDirection.Right:
                        m_CrocoAnimation.CrossFade("Trolley_LeftCycle_Out");
                        m_CrocoAnimation.PlayQueued("Trolley_RightCycle_In");
                        m_CrocoAnimation.PlayQueued("Trolley_RightCycle");
                        break;
                }
                break;

            case eDirection.Center:
                switch (lNewDirection)
                {
                    case eDirection.Left:
                        m_CrocoAnimation.CrossFade("Trolley_LeftCycle_In");
                        m_CrocoAnimation.PlayQueued("Trolley_LeftCycle");
                        break;
                    case eDirection.Center:
                        break;
                    case eDirection.Right:
                        m_CrocoAnimation.CrossFade("Trolley_RightCycle_In");
                        m_CrocoAnimation.PlayQueued("Trolley_RightCycle");
                        break;
                }
                break;

            case eDirection.Right:
                switch (lNewDirection)
                {
                    case eDirection.Left:
                        m_CrocoAnimation.CrossFade("Trolley_RightCycle_Out");
                        m_CrocoAnimation.PlayQueued("Trolley_LeftCycle_In");
                        m_CrocoAnimation.PlayQueued("Trolley_LeftCycle");
                        break;
                    case eDirection.Center:
                        m_CrocoAnimation.CrossFade("Trolley_RightCycle_Out");
                        m_CrocoAnimation.PlayQueued("Trolley_Cycle");
                        break;
                    case eDirection.Right:
                        break;
                }
                break;
        }

        // Stored even when unchanged, so the next call compares against this result.
        m_Direction = lNewDirection;
    }
}
