/*
 * The UI root. Its panels are the UIPanels beneath it, found by name. DisplayPanel shows or hides
 * one and raises OnPanelEnabled or OnPanelDisabled, which screens, messages and badges follow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI : UIBase<UI>
{
	public event Action<UIPanel> OnPanelEnabled;
	public event Action<UIPanel> OnPanelDisabled;

	private Dictionary<string, UIPanel> m_Panels = new Dictionary<string, UIPanel>();

	public UIPanel GetPanel(string pPanelName)
	{
		UIPanel lPanel;
		if (!m_Panels.TryGetValue(pPanelName, out lPanel) || lPanel == null)
		{
			// Panels added since the last look are picked up here.
			m_Panels.Clear();
			foreach (UIPanel lChild in GetComponentsInChildren<UIPanel>(true))
			{
				m_Panels[lChild.name] = lChild;
			}
			m_Panels.TryGetValue(pPanelName, out lPanel);
		}
		return lPanel;
	}

	public UIPanel DisplayPanel(string pPanelName, bool pShow)
	{
		UIPanel lPanel = GetPanel(pPanelName);
		if (lPanel == null)
		{
			return null;
		}
		lPanel.gameObject.SetActive(pShow);
		Action<UIPanel> lEvent = pShow ? OnPanelEnabled : OnPanelDisabled;
		if (lEvent != null)
		{
			lEvent(lPanel);
		}
		return lPanel;
	}

	public UISprite GetSprite(string pName)
	{
		foreach (UISprite lSprite in GetComponentsInChildren<UISprite>(true))
		{
			if (lSprite.name == pName)
			{
				return lSprite;
			}
		}
		return null;
	}

	public void SetSprite(UISprite pSprite, string pSpriteName)
	{
		pSprite.spriteName = pSpriteName;
	}

	/// <summary>
	/// Plays the tweens under pRoot again from their start, as when the screen first opened.
	/// </summary>
	public void ResetAnimators(GameObject pRoot)
	{
		foreach (UITweener lTweener in pRoot.GetComponentsInChildren<UITweener>(true))
		{
			lTweener.ResetToBeginning();
			lTweener.PlayForward();
		}
	}

	public void ExitApplicationCallback()
	{
		Application.Quit();
	}

	/// <summary>
	/// The UI keeps no state of its own from one run to the next, so there is nothing to reset.
	/// </summary>
	public void ResetGame()
	{
	}

	/// <summary>
	/// Nothing is drawn, so no glyphs need preparing before the run.
	/// </summary>
	public void PrepareDynamicFont()
	{
	}
}
