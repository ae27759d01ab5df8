/*
 * Shows a countdown for the next pending craft from HugoCraftingManager while enabled. On enable,
 * a craft already due raises the completion popup at once. Otherwise a coroutine refreshes the
 * label every 0.1 seconds until time runs out, then shows the collect text and raises the popup.
 * The toggle root is hidden whenever nothing is pending, the popup is shown or the object is
 * disabled.
 */
using FSM;
using I2.Loc;
using MessageScreens;
using UnityEngine;

public class CraftingMenuTimer : MonoBehaviour
{
	private Coroutine m_TickCoroutine;
	[SerializeField]
	private GameObject m_ToggleRoot;
	[SerializeField]
	private UILabel m_TimerLabel;
	private bool m_FirstEnable = true;

	private void OnEnable()
	{
		_StopTick();

		if (HugoCraftingManager.Instance.NextPending != null)
		{
			if (HugoCraftingManager.Instance.GetRemainingTime(null).TotalSeconds <= 0)
			{
				// Only the first enable forces the popup flag on; later enables rely on its
				// current value.
				if (m_FirstEnable)
				{
					CraftingCompletePopup.NeedToSee = true;
				}
				_DisplayPopup();
			}
			else
			{
				m_TickCoroutine = StartCoroutine(_Tick());
			}
		}
		else
		{
			m_ToggleRoot.SetActive(false);
		}

		m_FirstEnable = false;
	}

	private void OnDisable()
	{
		_StopTick();
		m_ToggleRoot.SetActive(false);
	}

	private void _StopTick()
	{
		if (m_TickCoroutine != null)
		{
			StopCoroutine(m_TickCoroutine);
			m_TickCoroutine = null;
		}
	}

	private void _DisplayPopup()
	{
		if (CraftingCompletePopup.NeedToSee)
		{
			SingletonMonoBehaviour<MessageScreens.MessageManager>.Instance.CreateMessage("CraftingComplete");
		}
		m_ToggleRoot.SetActive(false);
	}

	private System.Collections.IEnumerator _Tick()
	{
		m_ToggleRoot.SetActive(true);
		while (HugoCraftingManager.Instance.NextPending != null)
		{
			var lRemaining = HugoCraftingManager.Instance.GetRemainingTime(null);
			if (lRemaining.TotalSeconds <= 0)
			{
				m_TimerLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Collect);
				_DisplayPopup();
				// Stops this coroutine from inside itself and clears its handle.
				_StopTick();
			}
			else
			{
				m_TimerLabel.text = lRemaining.ToReadableString(true, true);
			}
			yield return new WaitForSeconds(0.1f);
		}
		m_ToggleRoot.SetActive(false);
		m_TickCoroutine = null;
	}
}
