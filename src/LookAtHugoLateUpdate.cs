/*
 * In LateUpdate, after other updates have run, aims this object at the player's transform. Any
 * axis whose flag is off keeps this object's own coordinate instead, so clearing y keeps the
 * object level.
 */
using UnityEngine;

public class LookAtHugoLateUpdate : MonoBehaviour
{
    private Transform lTransform;

    [SerializeField]
    bool x = true, y = true, z= true;

    void Awake()
    {
        lTransform = this.transform;
    }

    void LateUpdate()
    {
        Vector3 lPos = lTransform.position;

        Vector3 lTarget = SingletonMonoBehaviour<HugoController>.Instance.m_HugoTransform.position;

        var lNewTarget = new Vector3(
            x ? lTarget.x : lPos.x,
            y ? lTarget.y : lPos.y,
            z ? lTarget.z : lPos.z);

        lTransform.LookAt(lNewTarget);
    }
}
