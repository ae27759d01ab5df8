/*
 * Rate-the-app prompt shown through the message manager, which always finds it ready. Each button
 * closes the screen and logs a Rate metric, and yes and no also record the choice with
 * RateThisApp. The update popup borrows its store-link method.
 */
using UnityEngine;
using System.Collections.Generic;

public class RateMeScreen : UISingletonScreen< RateMeScreen >, MessageScreens.IMessage
{
	[Header("-RateThisApp-")]
	public string m_RatingAppleAppStoreURL = string.Empty;
	public string m_RatingGooglePlayURL = string.Empty;
	public string m_RatingAmazonAppStoreURL = string.Empty;
	public string m_RatingWindowsPhoneAppStoreURL = string.Empty;
	public string m_RatingWindowsAppStoreURL = string.Empty;
	public float m_FocalScale;
	public float m_FocalRotation ;
	public Vector2 m_FocalPosition = Vector2.zero;
	

	protected override string m_ScreenName
	{
		get
		{
			return "RateThisApp";
		}
	}
	
	

	private GameController.backButtonDelegate m_prevBackCallback;

	public void OpenAppStoreURL()
	{
		// Always opens the Google Play URL, whatever platform is running.
		Application.OpenURL (m_RatingGooglePlayURL);
	}

	public void RateYesCallback()
	{
		OpenAppStoreURL();

		// Closing the screen, logging the Yes metric and marking the app as rated happen in
		// WaitClose, which is scheduled by name with a frame count of 1.
		this.InvokeFrameFF( "WaitClose", 1 );

		MetricsManager.LogEventWithParameters( "Rate", new Dictionary< string, string >(){ { "Close","1" } } );
	}


	public void WaitClose()
	{
		HideMenu();
		MetricsManager.LogEventWithParameters( "Rate", new Dictionary< string, string >() { { "Yes", "1" } } );
		RateThisApp.UserHasRated();
	}

	/// <summary>
	/// Declining also counts as rated; only Later leaves RateThisApp unmarked.
	/// </summary>
	public void RateNoCallback()
	{
		HideMenu();
		RateThisApp.UserHasRated();

		MetricsManager.LogEventWithParameters( "Rate", new Dictionary< string, string >() { { "No", "1" } } );
	}

	public void RateLaterCallback()
	{
		HideMenu();

		MetricsManager.LogEventWithParameters( "Rate", new Dictionary< string, string >() { { "Later", "1" } } );
	}

	public void MessageSetup( MessageScreens.MessageManager.MessageData pMsg )
	{
		
	}

	public bool ReadyToDisplayMessage( )
	{
		return true;		
	}

	public void OnMessageManagerWillShow( )
	{
             
	}

	bool MessageScreens.IMessage.IsScreenActive
	{
		get
		{
			return IsScreenActive;
		}
	}

	public void OnTestMessage( out System.Object pMessageData )
    {
        pMessageData = null;
    }
}
