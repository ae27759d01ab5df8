/*
 * Countdown text for a TimeSpan, from the largest non-zero unit down: "1d 02h 05m", or with only
 * the two largest units "1d 02h", "2h 05m", "4m 09s". Seconds show only when asked for; a span
 * below one shown unit reads "0s" or "0m".
 */
using System;

public static class TimespanExtension
{
	public static string ToReadableString( this TimeSpan pSpan, bool pShowSeconds, bool pTwoUnitsOnly )
	{
		long[] lValues = { pSpan.Days, pSpan.Hours, pSpan.Minutes, pSpan.Seconds };
		string[] lNames = { "d", "h", "m", "s" };
		int lLast = pShowSeconds ? 3 : 2;
		string lText = string.Empty;
		int lUnits = 0;
		for ( int i = 0; i <= lLast && ( false == pTwoUnitsOnly || lUnits < 2 ); i++ )
		{
			if ( lUnits > 0 || lValues[ i ] > 0 )
			{
				lText += ( lUnits > 0 ? " " + lValues[ i ].ToString( "00" ) : lValues[ i ].ToString() ) + lNames[ i ];
				lUnits++;
			}
		}
		return lUnits > 0 ? lText : "0" + lNames[ lLast ];
	}
}
