/*
 * Copies a source transform's world position and rotation onto this object every frame, in edit
 * mode too, while a source is assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CopyTransform : MonoBehaviour {
	public Transform m_SourceTransform;
	
	[SerializeField, HideInInspector] private Transform m_MyTransform;
	
	void Start() {
		m_MyTransform = this.transform;
	}
	
	void Update() {
		if (m_SourceTransform) {
			m_MyTransform.position = m_SourceTransform.position;
			m_MyTransform.rotation = m_SourceTransform.rotation;
		}
	}
}
