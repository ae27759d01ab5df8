/*
 * A dotted version number ("1.4.2"), compared part by part; missing or unreadable parts count as 0.
 */
public class VersionNumber
{
	int[] m_Parts;

	public VersionNumber(string pVersion)
	{
		string[] lParts = string.IsNullOrEmpty(pVersion) ? new string[0] : pVersion.Split('.');
		m_Parts = new int[lParts.Length];
		for (int i = 0; i < lParts.Length; i++)
		{
			// An unreadable part such as "x" fails TryParse, which leaves 0, so "1.x" reads as [1,
			// 0].
			int.TryParse(lParts[i], out m_Parts[i]);
		}
	}

	static int Compare(VersionNumber pA, VersionNumber pB)
	{
		int lCount = System.Math.Max(pA.m_Parts.Length, pB.m_Parts.Length);
		for (int i = 0; i < lCount; i++)
		{
			// A missing part counts as 0, so "1.4" and "1.4.0" compare equal.
			int lA = i < pA.m_Parts.Length ? pA.m_Parts[i] : 0;
			int lB = i < pB.m_Parts.Length ? pB.m_Parts[i] : 0;
			if (lA != lB)
			{
				// The first differing part decides as a number, so "1.10" is greater than "1.9".
				return lA.CompareTo(lB);
			}
		}
		return 0;
	}

	public static bool operator >(VersionNumber pA, VersionNumber pB)
	{
		return Compare(pA, pB) > 0;
	}

	public static bool operator <(VersionNumber pA, VersionNumber pB)
	{
		return Compare(pA, pB) < 0;
	}
}
