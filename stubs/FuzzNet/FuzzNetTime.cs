// Stand-in for the maker's FuzzNet client library: server time (the device clock here).
using System;

namespace FuzzNetClient
{
	public static class FuzzNetTime
	{
		static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime UtcNow
		{
			get { return DateTime.UtcNow; }
		}

		/// <summary> Milliseconds (or seconds) since the Unix epoch; a local time is converted to UTC first. </summary>
		public static long DateTimeToEpoch(DateTime pTime, bool pSeconds)
		{
			TimeSpan lSince = pTime.ToUniversalTime() - s_Epoch;
			return (long)(pSeconds ? lSince.TotalSeconds : lSince.TotalMilliseconds);
		}
	}
}
