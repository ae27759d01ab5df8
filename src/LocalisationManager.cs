/*
 * Gives the English text of a localisation key from the Resources strings file "Localisation",
 * one "Key=Text" a line, where \n in a text stands for a line break. An unknown key gives the key
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalisationManager : SingletonMonoBehaviour<LocalisationManager>
{
	private Dictionary<string, string> m_Strings = new Dictionary<string, string>();

	public override void Awake()
	{
		base.Awake();
		TextAsset lFile = Resources.Load<TextAsset>("Localisation");
		foreach (string lLine in lFile.text.Split('\n'))
		{
			int lSplit = lLine.IndexOf('=');
			if (lSplit > 0)
			{
				m_Strings[lLine.Substring(0, lSplit).Trim()] = lLine.Substring(lSplit + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
	}

	public string GetLocalisation(string pKey, params Parameter[] pParameters)
	{
		string lText;
		return m_Strings.TryGetValue(pKey, out lText) ? lText : pKey;
	}

	public string GetLocalisation(LocalisationEnum pKey)
	{
		return GetLocalisation(pKey.ToString());
	}
}
