/*
 * Draws a progress bar by narrowing the clip rectangle of an NGUI panel anchored to this widget,
 * so only the filled fraction of its content shows. SetValue or the value property store a clamped
 * target. Update then moves the displayed value toward it, linearly over the requested time in
 * unscaled time, or at once when the time is zero. Each change re-anchors the panel and forces its
 * draw calls to rebuild.
 */
using UnityEngine;


[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class ClippedProgressBar : MonoBehaviour
{
	public enum eDirection
	{
		Horizontal,
		Vertical
	}

	public const float DEFAULT_ANIM_TIME = 1.5f;

	// Editor Data
	[SerializeField]
	private eDirection m_Direction;
	[SerializeField]
	private UIPanel m_ClippingPanel;
	[SerializeField]
	private UIPanel m_NonClippingPanel;

	[SerializeField, Range(0.0f, 1.0f)]
	private float m_Value;

	// Runtime data
	private float m_AnimationDuration;
	private float m_AnimationTime;
	private float m_PreAnimationValue;
	private float m_RealValue;
	private UIWidget m_Widget;
	private bool m_NeedUpdate;


	/// <summary>
	/// Returns the displayed value, which lags the target while an animation runs.
	/// </summary>
	public float value
	{
		get
		{
			return m_RealValue;
		}
		set
		{
			SetValue(value, 0.0f);
		}
	}

	public bool IsAnimating
	{
		get
		{
			if (m_AnimationDuration == 0.0f)
			{
				return false;
			}
			return m_AnimationTime < m_AnimationDuration;
		}
	}

	private UIWidget Widget
	{
		get
		{
			if (m_Widget == null)
			{
				m_Widget = GetComponent<UIWidget>();
			}
			return m_Widget;
		}
	}


	void Awake()
	{
		Init();
	}

	// Update is called once per frame
	void Update()
	{
		// Check if we should update
		if (m_Value != m_RealValue || m_NeedUpdate)
		{
			if (m_AnimationDuration > 0.0f)
			{
				m_AnimationTime += Time.unscaledDeltaTime;
				if (m_AnimationTime > m_AnimationDuration)
				{
					m_AnimationTime = m_AnimationDuration;
				}
				// For example from 0.2 to 0.8 over 1.5 seconds, 0.75 seconds in gives 0.5.
				m_RealValue = Mathf.Lerp(m_PreAnimationValue, m_Value, (m_AnimationTime / m_AnimationDuration));
			}
			else
			{
				m_RealValue = m_Value;
			}
			_UpdateFill();
		}
	}

	public void SetDepth(int lDepth)
	{
		m_ClippingPanel.depth = lDepth;
		if (m_NonClippingPanel != null)
		{
			// The non-clipping panel always sits one depth above the clipping one.
			m_NonClippingPanel.depth = lDepth + 1;
		}
	}

	private void Init()
	{
		if (m_ClippingPanel != null)
		{
			m_ClippingPanel.clipping = UIDrawCall.Clipping.SoftClip;
			m_ClippingPanel.clipSoftness = Vector2.zero;
			m_ClippingPanel.SetAnchor(Widget.gameObject);
		}
	}

	private void _UpdateFill()
	{
		//set the anchors if we can
		if (Widget != null && m_ClippingPanel != null)
		{
			if (m_Direction == eDirection.Horizontal)
			{
				// The right edge is pulled in by the unfilled share of the width: at 0.25 on a
				// 200-wide widget the offset is -150.
				m_ClippingPanel.SetAnchor(Widget.gameObject, 0, 0, (int)(-Widget.width * (1f - m_RealValue)), 0);
			}
			else
			{
				m_ClippingPanel.SetAnchor(Widget.gameObject, 0, 0, 0, (int)(-Widget.height * (1f - m_RealValue)));
			}

			// Forcibly update the bounds, panel isn't usually valid at this point
			m_ClippingPanel.Refresh();
			// Forcibly repositions the draw calls
			m_ClippingPanel.SetDirty();
			m_ClippingPanel.RebuildAllDrawCalls();
			// UIDrawCalls are updated already to correct position 
			m_ClippingPanel.Update();
		}
		m_NeedUpdate = false;
	}

	public void ForceAnimationEnd()
	{
		m_AnimationDuration = 0f;
		m_AnimationTime = 0f;
		m_RealValue = m_Value;
		_UpdateFill();
	}

	public void SetValue(float lValue, float lOverTime = 0)
	{
		//If the scale is being animated, we need to animate from the current value
		m_PreAnimationValue = m_RealValue;

		m_AnimationDuration = lOverTime;
		m_AnimationTime = 0f;
		m_Value = Mathf.Clamp01(lValue);
		_UpdateFill();
		// Set after the immediate fill, which clears it, so Update keeps running and advances the
		// animation on later frames.
		m_NeedUpdate = true;
	}
}
