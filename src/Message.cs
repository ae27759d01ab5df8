/*
 * The message box: a title and a body with either one OK button or Yes and No buttons. The buttons
 * call OkButton, YesButton and NoButton; an answer closes the box, then runs that answer's
 * callback and then pOnClose.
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
	private Action m_OnClose;

	protected override string m_ScreenName
	{
		get { return "Message"; }
	}

	public void DisplaySimpleMessage(string pTitle, string pBody, Action pOnOk = null, Action pOnClose = null)
	{
		Display(pTitle, pBody, pOnOk, null, pOnClose, false);
	}

	public void DisplayYesNoMessage(string pTitle, string pBody, Action pOnYes, Action pOnNo, Action pOnClose = null)
	{
		Display(pTitle, pBody, pOnYes, pOnNo, pOnClose, true);
	}

	private void Display(string pTitle, string pBody, Action pOnYes, Action pOnNo, Action pOnClose, bool pYesNo)
	{
		m_TitleLabel.text = pTitle;
		m_BodyLabel.text = pBody;
		m_OkButton.SetActive(!pYesNo);
		m_YesButton.SetActive(pYesNo);
		m_NoButton.SetActive(pYesNo);
		m_OnYes = pOnYes;
		m_OnNo = pOnNo;
		m_OnClose = pOnClose;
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
		Action lOnClose = m_OnClose;
		m_OnYes = m_OnNo = m_OnClose = null;
		HideMenu();
		if (pCallback != null)
		{
			pCallback();
		}
		if (lOnClose != null)
		{
			lOnClose();
		}
	}
}
