/*
 * Makes the character follow this cutscene object: each frame its world position and rotation are
 * copied onto HugoController's m_HugoTransform.
 */
using UnityEngine;

public class CutsceneCharacter : MonoBehaviour
{
	private Transform m_Transform;

	private void Awake()
	{
		this.m_Transform = base.GetComponent<Transform>();
	}

	private void Update()
	{
		SingletonMonoBehaviour<HugoController>.Instance.m_HugoTransform.position = this.m_Transform.position;
		SingletonMonoBehaviour<HugoController>.Instance.m_HugoTransform.rotation = this.m_Transform.rotation;
	}
}
