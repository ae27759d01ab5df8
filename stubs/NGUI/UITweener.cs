// Stand-in for NGUI: tweens that move their value from -> to over their duration in unscaled time, then run onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float m_Time;

	protected abstract void OnUpdate(float pFactor);

	public void ResetToBeginning()
	{
		m_Time = 0f;
		OnUpdate(0f);
	}

	public void PlayForward()
	{
		enabled = true;
	}

	void Update()
	{
		m_Time += Time.unscaledDeltaTime;
		if (m_Time < delay)
		{
			return;
		}
		// This is always linear, plays once and uses unscaled time; NGUI tweens can also loop,
		// ping-pong, follow an animation curve and use scaled time.
		float lFactor = duration > 0f ? Mathf.Clamp01((m_Time - delay) / duration) : 1f;
		OnUpdate(lFactor);
		if (lFactor >= 1f)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float pFactor)
	{
		UIRect lRect = GetComponent<UIRect>();
		if (lRect != null)
		{
			lRect.alpha = Mathf.Lerp(from, to, pFactor);
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float pFactor)
	{
		transform.localPosition = from * (1f - pFactor) + to * pFactor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float pFactor)
	{
		transform.localScale = from * (1f - pFactor) + to * pFactor;
	}
}
