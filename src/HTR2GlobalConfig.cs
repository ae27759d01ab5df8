/*
 * Reads typed game settings from the remote key-value Dictionary held by the FuzzNetStaticData
 * base. Each accessor checks both Dictionary and its own key, and returns a fixed default when
 * either is missing. Lists are rebuilt from the raw List<object> and Dictionary<string, object>
 * values on every call. Numbers pass through Convert, so boxed int, long or double values are all
 * accepted.
 */
using FuzzNet;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HTR2GlobalConfig : FuzzNetStaticData<HTR2GlobalConfig>
{
	protected override void OnConfigKeyValuesUpdated()
	{
		// ClearCache runs before the base handler, so anything the base triggers already sees the
		// cleared state.
		this.ClearCache();
		base.OnConfigKeyValuesUpdated();
	}

	private void ClearCache()
	{
	}

	/// <summary>
	/// Builds one ScoreProgressLevel per entry of ScoreProgressLevels, in list order. Returns null
	/// when Dictionary is null or the list cannot be read.
	/// </summary>
	public HTR2GlobalConfig.ScoreProgressLevel[] GetScoreProgressLevels()
	{
		if (this.Dictionary == null)
		{
			return null;
		}
		object[] entries = SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(this.Dictionary, "ScoreProgressLevels"));
		if (entries != null)
		{
			List<HTR2GlobalConfig.ScoreProgressLevel> list = new List<HTR2GlobalConfig.ScoreProgressLevel>();
			for (int i = 0; i < entries.Length; i++)
			{
				HTR2GlobalConfig.ScoreProgressLevel scoreProgressLevel = new HTR2GlobalConfig.ScoreProgressLevel();
				Dictionary<string, object> dictionary = (Dictionary<string, object>)entries[i];
				// The value is read as a long and then narrowed, so a value beyond the int range
				// makes Convert.ToInt32 throw.
				scoreProgressLevel.targetPoints = Convert.ToInt32(SafeDeserialisation.GetValueOrDefault<long>(dictionary, "targetPoints"));
				string boxTypeName = SafeDeserialisation.GetValueOrDefault<string>(dictionary, "mysteryBoxType");
				try
				{
					// Enum.Parse throws on a null, empty or unknown name. The catch turns that
					// into Tier0 with a logged error, so the level is kept rather than dropped.
					scoreProgressLevel.mysteryBoxType = (MysteryBox.EMysteryBoxType)Enum.Parse(typeof(MysteryBox.EMysteryBoxType), boxTypeName);
				}
				catch (Exception ex)
				{
					scoreProgressLevel.mysteryBoxType = MysteryBox.EMysteryBoxType.Tier0;
					Debug.LogError(string.Format("Could not parse mysteryBoxType: {0} with exception: {1} defaulting to: {2}", boxTypeName, ex.Message, scoreProgressLevel.mysteryBoxType.ToString()));
				}
				list.Add(scoreProgressLevel);
			}
			return list.ToArray();
		}
		return null;
	}

	public Dictionary<string, object> MessageManagementData
	{
		get
		{
			// Returns null both when the key is absent and when its value is not a string-keyed
			// dictionary.
			if (this.Dictionary != null && this.Dictionary.ContainsKey("MessageManagement"))
			{
				return this.Dictionary["MessageManagement"] as Dictionary<string, object>;
			}
			return null;
		}
	}

	/// <summary>
	/// Only a missing FacebookRewards key is handled, by logging and returning an empty array.
	/// Entries are indexed directly, so one lacking quantity or rewardType throws.
	/// </summary>
	public FacebookReward.FacebookSigninRewards[] FacebookRewards()
	{
		List<FacebookReward.FacebookSigninRewards> list = null;
		if (this.Dictionary != null && this.Dictionary.ContainsKey("FacebookRewards"))
		{
			List<object> entries = (List<object>)this.Dictionary["FacebookRewards"];
			list = new List<FacebookReward.FacebookSigninRewards>();
			FacebookReward.FacebookSigninRewards facebookSigninRewards = null;
			for (int i = 0; i < entries.Count; i++)
			{
				facebookSigninRewards = new FacebookReward.FacebookSigninRewards();
				facebookSigninRewards.quantity = Convert.ToInt32(((Dictionary<string, object>)entries[i])["quantity"]);
				// Parsed with ignoreCase true, so the config text may differ in letter case from
				// the enum member.
				facebookSigninRewards.rewardType = (FacebookReward.ERewardType)Enum.Parse(typeof(FacebookReward.ERewardType), (string)((Dictionary<string, object>)entries[i])["rewardType"], true);
				list.Add(facebookSigninRewards);
			}
			return list.ToArray();
		}
		Debug.LogError("Expected to get FacebookRewards from Dictionary");
		return new FacebookReward.FacebookSigninRewards[0];
	}

	/// <summary>
	/// Looks up one prize table per EMysteryBoxType name under MysteryBox_ plus the name, e.g.
	/// MysteryBox_Tier0. Names with no key or a non-list value are skipped, so the result can hold
	/// fewer boxes than the enum has.
	/// </summary>
	public List<MysteryBox.BoxData> GetMysteryBoxRewards()
	{
		List<MysteryBox.BoxData> list = new List<MysteryBox.BoxData>();
		if (this.Dictionary != null)
		{
			string[] names = Enum.GetNames(typeof(MysteryBox.EMysteryBoxType));
			for (int i = 0; i < names.Length; i++)
			{
				object value;
				List<object> entries;
				if (this.Dictionary.TryGetValue("MysteryBox_" + names[i], out value) && (entries = (value as List<object>)) != null)
				{
					MysteryBox.BoxData boxData = new MysteryBox.BoxData();
					// The type comes from the name's position i in the GetNames result, not from
					// parsing the name.
					boxData.type = (MysteryBox.EMysteryBoxType)i;
					boxData.prizes = new List<MysteryBox.PrizeData>();
					for (int j = 0; j < entries.Count; j++)
					{
						Dictionary<string, object> dictionary = (Dictionary<string, object>)entries[j];
						MysteryBox.PrizeData item = new MysteryBox.PrizeData
						{
							localisedName = (string)dictionary["id"],
							quantityMax = Convert.ToInt32(dictionary["quantityMax"]),
							quantityMin = Convert.ToInt32(dictionary["quantityMin"]),
							probabilityWeight = (float)Convert.ToDouble(dictionary["probability"])
						};
						boxData.prizes.Add(item);
					}
					// Runs only after every prize has been added, so the whole table is weighted
					// together.
					boxData.NormaliseProbabilityWeightings();
					list.Add(boxData);
				}
			}
		}
		return list;
	}

	public int MaxFreeVideos()
	{
		if (this.Dictionary != null && this.Dictionary.ContainsKey("MaxFreeVideos"))
		{
			return Convert.ToInt32(this.Dictionary["MaxFreeVideos"]);
		}
		return 0;
	}

	public int MaxSaveMeVideos()
	{
		if (this.Dictionary != null && this.Dictionary.ContainsKey("MaxSaveMeVideos"))
		{
			return Convert.ToInt32(this.Dictionary["MaxSaveMeVideos"]);
		}
		// Defaults to 1 when unset, unlike MaxFreeVideos, which defaults to 0.
		return 1;
	}

	public long SeasonalPromoStartTime()
	{
		if (this.Dictionary != null && this.Dictionary.ContainsKey("SeasonalPromoStartTime"))
		{
			// This is a direct unbox, so the stored value must be a boxed long; an int or double
			// throws InvalidCastException. -1 means not configured.
			return (long)this.Dictionary["SeasonalPromoStartTime"];
		}
		return -1L;
	}

	public long SeasonalPromoEndTime()
	{
		if (this.Dictionary != null && this.Dictionary.ContainsKey("SeasonalPromoEndTime"))
		{
			return (long)this.Dictionary["SeasonalPromoEndTime"];
		}
		return -1L;
	}

	public string[] DailyRewardList()
	{
		// Starts empty, so an absent DailyRewards key yields an empty array, never null. Every
		// entry must be a string or the cast throws.
		List<string> list = new List<string>();
		if (this.Dictionary != null && this.Dictionary.ContainsKey("DailyRewards"))
		{
			List<object> entries = (List<object>)this.Dictionary["DailyRewards"];
			for (int i = 0; i < entries.Count; i++)
			{
				list.Add((string)entries[i]);
			}
		}
		return list.ToArray();
	}

	public List<int> ItempPromoList()
	{
		// Stays null when ItemPromo is absent, so callers can tell a missing setting from an empty
		// list.
		List<int> list = null;
		if (this.Dictionary != null && this.Dictionary.ContainsKey("ItemPromo"))
		{
			list = new List<int>();
			List<object> entries = (List<object>)this.Dictionary["ItemPromo"];
			for (int i = 0; i < entries.Count; i++)
			{
				list.Add(Convert.ToInt32(entries[i]));
			}
		}
		return list;
	}

	public int NewContentVersion()
	{
		if (this.Dictionary != null && this.Dictionary.ContainsKey("NewContentVersion"))
		{
			return Convert.ToInt32(this.Dictionary["NewContentVersion"]);
		}
		return 0;
	}

	public int GoldOnCraftingFail()
	{
		if (this.Dictionary != null && this.Dictionary.ContainsKey("GoldOnCraftingFail"))
		{
			return Convert.ToInt32(this.Dictionary["GoldOnCraftingFail"]);
		}
		// -1 marks an unset value, distinct from a configured 0.
		return -1;
	}

	/// <summary>
	/// Words are kept exactly as written, duplicates included, so Kart appears three times among
	/// the 39 entries.
	/// </summary>
	[NonSerialized]
	public string[] DailyWordFallbacks = new string[]
	{
		"Hugo", "Troll", "Star", "Witch", "Race", "Lava", "Rock", "Kart", "Kart", "Kart",
		"Croco", "Chest", "Coin", "Gems", "Boost", "Spring", "Wings", "Secret", "Crash", "Train",
		"Speed", "Maze", "Mile", "Stone", "Game", "Happy", "Monkey", "Safari", "Acorn", "Mirror",
		"Crush", "Flower", "Flush", "Rit", "Rat", "Rut", "Toucan", "Music", "Candy"
	};

	[Serializable]
	public class ScoreProgressLevel
	{
		public int targetPoints;

		public MysteryBox.EMysteryBoxType mysteryBoxType;
	}
}
