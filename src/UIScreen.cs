/*
 * A screen of the UI: a panel of the UI root shown by name. ShowMenu shows the panel and puts the
 * screen on top of the screen stack, then runs ShowMenu_InvokeNextFrame one frame later; HideMenu
 * hides the panel and takes the screen off the stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIScreen : MonoBehaviour
{
	private static List<UIScreen> s_ScreenStack = new List<UIScreen>();

	public static UIScreen TopScreen
	{
		get { return s_ScreenStack.Count > 0 ? s_ScreenStack[s_ScreenStack.Count - 1] : null; }
	}

	public static bool IsScreenInStack(UIScreen pScreen)
	{
		return s_ScreenStack.Contains(pScreen);
	}

	protected abstract string m_ScreenName { get; }

	public string ScreenName
	{
		get { return m_ScreenName; }
	}

	public bool IsScreenActive
	{
		get { return IsScreenInStack(this); }
	}

	protected UI UiInstance
	{
		get { return UI.Instance; }
	}

	protected UIPanel GetPanel(string pPanelName)
	{
		return UiInstance.GetPanel(pPanelName);
	}

	public virtual void Start()
	{
	}

	public virtual void ShowMenu()
	{
		UiInstance.DisplayPanel(m_ScreenName, true);
		s_ScreenStack.Remove(this);
		s_ScreenStack.Add(this);
		StartCoroutine(_InvokeNextFrame());
	}

	private IEnumerator _InvokeNextFrame()
	{
		yield return null;
		ShowMenu_InvokeNextFrame();
	}

	public virtual void ShowMenu_InvokeNextFrame()
	{
	}

	public virtual void HideMenu()
	{
		UiInstance.DisplayPanel(m_ScreenName, false);
		s_ScreenStack.Remove(this);
	}

	protected virtual void BackButton()
	{
		HideMenu();
	}

	protected virtual void OnDestroy()
	{
		s_ScreenStack.Remove(this);
	}
}
