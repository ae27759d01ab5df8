/*
 * Swings two door halves open once something enters its trigger, and plays a one-shot sound. While
 * Armed it waits for OnTriggerEnter. Trigger switches to Animating, and each Update then advances
 * time and sets both yaws from their curves, with the right door mirrored. Reset, which also runs
 * on enable, re-arms the door and snaps it back to time zero.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider), typeof(AudioSource))]
public class RotatingDoor : MonoBehaviour
{
    [SerializeField] private AudioClip sfx;
    [SerializeField] private AnimationCurve animLeftDoor = new AnimationCurve();
    [SerializeField] private AnimationCurve animRightDoor = new AnimationCurve();
    [SerializeField] private Transform leftDoor;
    [SerializeField] private Transform rightDoor;
    [SerializeField] private float speed = 1;
    [SerializeField] private float totalRotation = 5;
    [SerializeField] [Header("- Debug -")] private float time;

    private enum State
    {
        Armed,
        Animating,
    }

    private State state;
    private float leftDoorClosedRot;
    private float rihtDoorClosedRot;
    private AudioSource audioSource;

    private void Awake()
    {
        leftDoorClosedRot = leftDoor.localRotation.eulerAngles.y;
        rihtDoorClosedRot = rightDoor.localRotation.eulerAngles.y;
        audioSource = GetComponent<AudioSource>();
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (state == State.Armed) {
            Trigger();
        }
    }

    public void OnEnable()
    {
        Reset();
    }

    private void Update()
    {
        if (state == State.Animating) {
            // Unscaled time keeps the doors moving whatever Time.timeScale is set to.
            time += Time.unscaledDeltaTime;
        }
        float leftRot = totalRotation * animLeftDoor.Evaluate(time * speed);
        float rightRot = totalRotation * animRightDoor.Evaluate(time * speed);
        leftDoor.localRotation = Quaternion.Euler(0, leftDoorClosedRot + leftRot, 0);
        rightDoor.localRotation = Quaternion.Euler(0, rihtDoorClosedRot - rightRot, 0);
    }

    [ContextMenu("Reset")]
    public void Reset()
    {
        state = State.Armed;
        time = 0;
        Update();
    }

    [ContextMenu("Trigger")]
    public void Trigger()
    {
        state = State.Animating;
        if (sfx != null && audioSource != null) {
            audioSource.PlayOneShot(sfx);
        }
    }
}
