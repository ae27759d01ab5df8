/*
 * Sequencer event that fades the NGUI panel "CutsceneFlash" by setting its alpha from a curve over
 * the event's lifetime. Setup shows and tints the panel on first use, and End or Undo hide it and
 * drop the reference so the next run fetches it again. All of this is skipped outside play mode.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("BrivaRo/NGUI Fade Screen")]
[USequencerFriendlyName("NGUI Fade Screen")]
public class USNGUIFadeScreenEvent : USEventBase
{
	public UILayer uiLayer;

	/// <summary>
	/// With the default shape the panel fades in over the first second, stays fully opaque until
	/// three seconds, and has faded out by four.
	/// </summary>
	public AnimationCurve fadeCurve = new AnimationCurve(new Keyframe[]
	{
		new Keyframe(0f, 0f),
		new Keyframe(1f, 1f),
		new Keyframe(3f, 1f),
		new Keyframe(4f, 0f)
	});

	public Color fadeColour = Color.black;

	private float currentCurveSampleTime;

	private UIPanel m_FadePanel;

	public static Texture2D texture = null;

	public override void FireEvent()
	{
		if(Application.isPlaying)
		{
			this.Setup();
			this.m_FadePanel.alpha = 0f;
		}
	}

	public override void ProcessEvent(float deltaTime)
	{
		if(Application.isPlaying)
		{
			this.Setup();
			this.currentCurveSampleTime = deltaTime;
			float alpha = this.fadeCurve.Evaluate(this.currentCurveSampleTime);
			// The sample is clamped to 0..1 because edited curve keys can lie outside the valid
			// alpha range.
			alpha = Mathf.Min(Mathf.Max(0f, alpha), 1f);
			this.m_FadePanel.alpha = alpha;
		}
	}

	public override void EndEvent()
	{
		if(Application.isPlaying)
		{
			SingletonMonoBehaviour<UI>.Instance.DisplayPanel("CutsceneFlash", false);
			this.m_FadePanel = null;
		}
	}

	public override void StopEvent()
	{
		this.UndoEvent();
	}

	public override void UndoEvent()
	{
		if(Application.isPlaying)
		{
			this.Setup();
			this.currentCurveSampleTime = 0f;
			this.m_FadePanel.alpha = 0f;
			SingletonMonoBehaviour<UI>.Instance.DisplayPanel("CutsceneFlash", false);
			this.m_FadePanel = null;
		}
	}

	private void Setup()
	{
		if(this.m_FadePanel == null)
		{
			this.m_FadePanel = SingletonMonoBehaviour<UI>.Instance.DisplayPanel("CutsceneFlash", true);
			SingletonMonoBehaviour<UI>.Instance.GetSprite("ManagedSprite CutsceneFlash").color = this.fadeColour;
		}
	}
}
