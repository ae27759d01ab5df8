/*
 * Slides a top and a bottom panel apart when something enters the trigger, using one curve for
 * both. Time advances by scaled delta, and the sound is played through the AudioPoolManager.
 * Reset, which also runs on enable, re-arms the door and applies time zero.
 */
using UnityEngine;

[RequireComponent(typeof (BoxCollider))]
public class SlidingDoor : MonoBehaviour
{
    [SerializeField] private AudioClip sfx;
    [SerializeField] private AnimationCurve anim = new AnimationCurve();
    [SerializeField] private Transform top;
    [SerializeField] private Transform bottom;
    [SerializeField] private float speed = 1;
    [SerializeField] private float travel = 5;
    [SerializeField] [Header("- Debug -")] private float time;

    private enum State
    {
        Armed,
        Animating,
    }

    private State state;
    private float topClosedY;
    private float botClosedY;

    private void Awake()
    {
        // Closed heights are captured once in Awake; movement is always measured from them, and
        // only y changes.
        topClosedY = top.localPosition.y;
        botClosedY = bottom.localPosition.y;
    }

    public void OnEnable()
    {
        Reset();
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (state == State.Armed)
        {
            Trigger();
        }
    }

    private void Update()
    {
        if(state == State.Animating) {
            time += Time.deltaTime;
        }
        float move = travel * anim.Evaluate(time * speed);
        top.localPosition = new Vector3(top.localPosition.x, topClosedY + move, top.localPosition.z);
        // A curve value of 1 with travel 5 lifts the top by 5 and lowers the bottom by 5, opening
        // a 10 unit gap.
        bottom.localPosition = new Vector3(bottom.localPosition.x, botClosedY - move, bottom.localPosition.z);
    }

    public void Reset()
    {
        state = State.Armed;
        time = 0;
        Update();
    }

    public void Trigger()
    {
        state = State.Animating;
        // The pool manager is checked first, so without one the door still opens, silently.
        if (sfx != null && SingletonMonoBehaviour<AudioPoolManager>.Instance) {
            SingletonMonoBehaviour<AudioPoolManager>.Instance.PlayClip(sfx, 1, 1, false, null);
        }
    }
}
