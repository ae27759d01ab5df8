/*
 * The double coins offer. Its timer runs until the time kept in the user setting
 * DoubleCoinsPromoEndTime (ms since the Unix epoch); buying the DoubleCoins item ends it for good.
 */
using System;
using FuzzNetClient;

public class DoubleCoinsPromoPopup : UISingletonScreen<DoubleCoinsPromoPopup>
{
	protected override string m_ScreenName
	{
		get
		{
			return "DoubleCoinsPromo";
		}
	}

	private static TimeSpan GetTimeRemaining()
	{
		long lEndTime;
		SingletonMonoBehaviour<User>.Instance.GetSetting("DoubleCoinsPromoEndTime", out lEndTime);
		return DateTimeOffset.FromUnixTimeMilliseconds(lEndTime).UtcDateTime - FuzzNetTime.UtcNow;
	}

	public static bool IsTimerValid()
	{
		return GetTimeRemaining() > TimeSpan.Zero;
	}

	public static bool ItemsPurchased()
	{
		return SingletonMonoBehaviour<User>.Instance.CheckPurchase("DoubleCoins");
	}

	public static string GetTimeRemainingAsString()
	{
		return GetTimeRemaining().ToReadableString(true, true);
	}
}
