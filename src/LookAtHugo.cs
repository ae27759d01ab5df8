/*
 * Turns this object every frame so its forward axis points at the player's collision front, taken
 * from the HugoController singleton.
 */
using UnityEngine;

public class LookAtHugo : MonoBehaviour {

    private Transform m_transform;

    void Awake()
    {
        m_transform = this.transform;
    }

	// Update is called once per frame
	void Update () {
        m_transform.rotation = Quaternion.LookRotation(SingletonMonoBehaviour<HugoController>.Instance.GetHugoCollisionFront() - m_transform.position);
	}
}
