/*
 * Fills one daily challenge tile: the focused tile uses one day label and is scaled up by a
 * quarter, the others use the white label at normal size, and quantity, background colour, tick
 * and sparkle come from the arguments.
 */
using UnityEngine;

public class DailyChallengeTile : MonoBehaviour
{
	[SerializeField]
	private UILabel			m_DayLabel;
	[SerializeField]
	private UILabel			m_DayLabelWhite;
	[SerializeField]
	private UILabel			m_QuantityLabel;
	[SerializeField]
	private UISprite		m_BackgroundSprite;
	[SerializeField]
	private GameObject		m_Tick;
	[SerializeField]
	private RazzleDazzle	m_RazelDazzel;

	public void Init (string lDayLabel, bool lFocus, int lQuantity, Color lColour, bool lTicked, bool lSparkle)
	{
		if (lFocus)
		{
			m_DayLabelWhite.gameObject.SetActive(false);
			m_DayLabel.gameObject.SetActive(true);
			m_DayLabel.text = lDayLabel;
		}
		else
		{
			m_DayLabel.gameObject.SetActive(false);
			m_DayLabelWhite.gameObject.SetActive(true);
			m_DayLabelWhite.text = lDayLabel;
		}
		m_QuantityLabel.text = lQuantity.ToString();
		m_BackgroundSprite.color = lColour;
		m_Tick.SetActive(lTicked);
		transform.localScale = Vector3.one * (lFocus ? 1.25f : 1f);

		// Falls back to the first child RazzleDazzle when none is assigned; without one the
		// sparkle step is skipped.
		if (m_RazelDazzel == null)
			m_RazelDazzel = GetComponentInChildren<RazzleDazzle>();

		if (m_RazelDazzel != null)
		{
			m_RazelDazzel.ResetRazzleDazzle();
			m_RazelDazzel.enabled = lSparkle;
			m_RazelDazzel.SetActive(lSparkle);
		}


	}
}
