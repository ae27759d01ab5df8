/*
 * The message box: a title and a body with either one OK button or Yes and No buttons. The buttons
 * call OkButton, YesButton and NoButton; an answer closes the box, then runs that answer's
 * callback. Callers pass null for pOnOk and pOnClose.
 */
using System;
using UnityEngine;

public class Message : UISingletonScreen<Message>
{
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_BodyLabel;
	[SerializeField]
	private GameObject m_OkButton;
	[SerializeField]
	private GameObject m_YesButton;
	[SerializeField]
	private GameObject m_NoButton;

	private Action m_OnYes;
	private Action m_OnNo;

	protected override string m_ScreenName
	{
		get { return "Message"; }
	}

	public void DisplaySimpleMessage(string pTitle, string pBody, Action pOnOk = null, Action pOnClose = null)
	{
		Display(pTitle, pBody, null, null, false);
	}

	public void DisplayYesNoMessage(string pTitle, string pBody, Action pOnYes, Action pOnNo, Action pOnClose)
	{
		Display(pTitle, pBody, pOnYes, pOnNo, true);
	}

	private void Display(string pTitle, string pBody, Action pOnYes, Action pOnNo, bool pYesNo)
	{
		m_TitleLabel.text = pTitle;
		m_BodyLabel.text = pBody;
		m_OkButton.SetActive(!pYesNo);
		m_YesButton.SetActive(pYesNo);
		m_NoButton.SetActive(pYesNo);
		m_OnYes = pOnYes;
		m_OnNo = pOnNo;
		ShowMenu();
	}

	public void OkButton()
	{
		Answer(m_OnYes);
	}

	public void YesButton()
	{
		Answer(m_OnYes);
	}

	public void NoButton()
	{
		Answer(m_OnNo);
	}

	private void Answer(Action pCallback)
	{
		m_OnYes = m_OnNo = null;
		HideMenu();
		if (pCallback != null)
		{
			pCallback();
		}
	}
}
