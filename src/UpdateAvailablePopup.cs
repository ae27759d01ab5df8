/*
 * Update prompt that the message manager shows only when the required server version in the static
 * config is newer than the build's AppVersion.
 */
using UnityEngine;
using System;
public class UpdateAvailablePopup : UIScreen, MessageScreens.IMessage
{

	protected override string m_ScreenName
	{
		get
		{
			return "UpdateAvailable";
		}
	}
	
	public void CreateMessage()
	{
		if ( MessageScreens.MessageManager.Instance != null )
		{
			MessageScreens.MessageManager.Instance.CreateMessage("UpdateAvailable");
		}
	}
	
	public void MessageSetup( MessageScreens.MessageManager.MessageData pMsg )
	{
		
	}
	
	public bool ReadyToDisplayMessage( )
	{
        
        // The VersionNumber comparison decides; equal versions don't show the prompt.
        VersionNumber lRequired = new VersionNumber(SingletonMonoBehaviour<HTR2StaticConfig>.Instance.requiredServerVersion);
        VersionNumber lCurrent = new VersionNumber(BuildConfig.GetData("AppVersion"));

        if (lRequired > lCurrent)
        {
            return true;
        }
        return false;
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

	public void OnUpdateClicked()
	{
		// Reuses RateMeScreen's store link, which opens the Google Play URL.
		UISingletonScreen<RateMeScreen>.Instance.OpenAppStoreURL();

	}
}
