/*
 * Restarts the required Animation component's default clip whenever it has stopped, so a clip that
 * plays once keeps repeating.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class LoopAnimation : MonoBehaviour {

    private Animation m_Animation;

    void Start()
    {
        m_Animation = this.GetComponent<Animation>();
    }

	// Update is called once per frame
	void Update () {
        if (!m_Animation.isPlaying)
        {
            m_Animation.Play();
        }
	}
}
