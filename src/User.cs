/*
 * The player's saved data: settings by key (whole numbers, with flags stored as 0 or 1), the
 * purchased item ids and the best score.
 */
using System;
using System.Collections.Generic;

public class User : SingletonMonoBehaviour<User>
{
	private Dictionary<string, long> m_Settings = new Dictionary<string, long>();
	private HashSet<string> m_Purchases = new HashSet<string>();

	public int BestScore;

	public override void Awake()
	{
		base.Awake();
		// The first launch is recorded for MessageManager's firstShownHours (Unix milliseconds).
		long lFirstPlayed;
		if (!GetSetting("FirstPlayedDate", out lFirstPlayed))
		{
			SetSetting("FirstPlayedDate", FuzzNetClient.FuzzNetTime.DateTimeToEpoch(DateTime.UtcNow, false));
		}
	}

	public bool GetSetting(string pKey, out long pValue)
	{
		return m_Settings.TryGetValue(pKey, out pValue);
	}

	public bool GetSetting(string pKey, out int pValue)
	{
		long lValue;
		bool lFound = GetSetting(pKey, out lValue);
		pValue = (int)lValue;
		return lFound;
	}

	public bool GetSetting(string pKey, out bool pValue)
	{
		long lValue;
		bool lFound = GetSetting(pKey, out lValue);
		pValue = lValue != 0;
		return lFound;
	}

	public void SetSetting(string pKey, long pValue)
	{
		m_Settings[pKey] = pValue;
	}

	public void DeleteKey(string pKey)
	{
		m_Settings.Remove(pKey);
	}

	public int IncrementSettingCloud(string pKey, int pAmount)
	{
		int lValue;
		GetSetting(pKey, out lValue);
		SetSetting(pKey, lValue + pAmount);
		return lValue + pAmount;
	}

	public void AddPurchase(string pItemId)
	{
		m_Purchases.Add(pItemId);
	}

	public bool CheckPurchase(string pItemId)
	{
		return m_Purchases.Contains(pItemId);
	}

	/// <summary>
	/// What the cloud save asks of the game; nothing is reached, so it stays eNone unless set.
	/// </summary>
	public FFCloudUser.eCloudActionRequired CloudActionRequired;

	/// <summary>
	/// True when this device's save was cleared because it was made against another server.
	/// </summary>
	public bool ServerTypeHasChanged;

	public event Action OnCloudDataDownloaded;

	/// <summary>
	/// Takes a pending download of the cloud save and tells the listeners that its data arrived.
	/// </summary>
	public void HandleCloudAction()
	{
		if (CloudActionRequired == FFCloudUser.eCloudActionRequired.eDownload)
		{
			CloudActionRequired = FFCloudUser.eCloudActionRequired.eNone;
			if (OnCloudDataDownloaded != null)
			{
				OnCloudDataDownloaded();
			}
		}
	}
}
