/*
 * Marks a button that can carry a notification badge; BadgeIdentifier names the button for the
 * BadgeManager. AttachBadge puts a badge from the BadgeManager's prefab on a widget, MakeActive
 * shows or hides it and RemoveBadge takes it off. Clicking the button clears its badge and runs
 * OnClear.
 */
using System;
using UnityEngine;

public class BadgeComponent : MonoBehaviour
{
	public string BadgeIdentifier;

	public Action<BadgeComponent> OnClear { get; set; }

	private GameObject m_Badge;

	public void AttachBadge(UIWidget pWidget, BadgeManager.EBadgeType pType, BadgeManager.ScreenButtonReferenceWithCallback.ScreenButtonReference pScreenRef, bool pVisible)
	{
		// A badge is attached once; attaching again only updates its visibility.
		if (m_Badge == null)
		{
			m_Badge = Instantiate(BadgeManager.Instance.basicBadge);
			m_Badge.transform.ObjectAttach(pWidget.transform);
		}
		MakeActive(pVisible);
	}

	public void MakeActive(bool pActive)
	{
		if (m_Badge != null)
		{
			m_Badge.SetActive(pActive);
		}
	}

	public void RemoveBadge()
	{
		if (m_Badge != null)
		{
			Destroy(m_Badge);
			m_Badge = null;
		}
	}

	void OnClick()
	{
		if (m_Badge != null && m_Badge.activeSelf)
		{
			RemoveBadge();
			if (OnClear != null)
			{
				OnClear(this);
			}
		}
	}
}
