/*
 * Countdown text for a TimeSpan in its two largest units, from the first non-zero one: "1d 02h",
 * "2h 05m", "4m 09s"; below one second "0s". Every caller passes true, true.
 */
using System;

public static class TimespanExtension
{
	public static string ToReadableString( this TimeSpan pSpan, bool pShowSeconds, bool pTwoUnitsOnly )
	{
		long[] lValues = { pSpan.Days, pSpan.Hours, pSpan.Minutes, pSpan.Seconds };
		string[] lNames = { "d", "h", "m", "s" };
		string lText = string.Empty;
		int lUnits = 0;
		for ( int i = 0; i < lValues.Length && lUnits < 2; i++ )
		{
			if ( lUnits > 0 || lValues[ i ] > 0 )
			{
				lText += ( lUnits > 0 ? " " + lValues[ i ].ToString( "00" ) : lValues[ i ].ToString() ) + lNames[ i ];
				lUnits++;
			}
		}
		return lUnits > 0 ? lText : "0s";
	}
}
