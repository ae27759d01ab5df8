/*
 * Keeps one end of a TweenPosition pinned to a moving transform. Each frame the target's world or
 * local position plus an offset is written into the tween's from or to value, for example local
 * (2,0,0) with offset (0,1,0) gives (2,1,0). Nothing happens while either reference is null.
 */
using UnityEngine;

public class TweenPositionTransformAnchor : MonoBehaviour
{
	[SerializeField]
	private TweenPosition m_Tween;

	[SerializeField]
	private Transform m_Transform;

	[SerializeField]
	private bool m_SetValueFrom;

	[SerializeField]
	private bool m_UseLocalPosition;

	[SerializeField]
	private Vector3 m_Offset;

	private void Update()
	{
		if(this.m_Transform != null && this.m_Tween != null)
		{
			if(this.m_SetValueFrom)
			{
				this.m_Tween.from = (this.m_UseLocalPosition ? this.m_Transform.localPosition : this.m_Transform.position) + this.m_Offset;
			}
			else
			{
				this.m_Tween.to = (this.m_UseLocalPosition ? this.m_Transform.localPosition : this.m_Transform.position) + this.m_Offset;
			}
		}
	}

	public void SetTarget(Transform lTransform)
	{
		this.m_Transform = lTransform;
	}

	public void SetTween(TweenPosition lTween)
	{
		this.m_Tween = lTween;
	}
}
