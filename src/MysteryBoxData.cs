/*
 * Mystery box data read from the server config: the box tiers (each one's config key is
 * "MysteryBox_" plus its name) and each box's prize table.
 */
using System;
using System.Collections.Generic;

namespace MysteryBox
{
	/// <summary> Values run 0..n-1 in declaration order: HTR2GlobalConfig casts the name index. </summary>
	public enum EMysteryBoxType
	{
		Tier0,
		Tier1,
		Tier2,
		Tier3
	}

	[Serializable]
	public class PrizeData
	{
		public string localisedName;
		public int quantityMin;
		public int quantityMax;
		public float probabilityWeight;
	}

	[Serializable]
	public class BoxData
	{
		public EMysteryBoxType type;
		public List<PrizeData> prizes;

		/// <summary> Scales the prizes' weights so they sum to 1 (left as they are when they sum to 0). </summary>
		public void NormaliseProbabilityWeightings()
		{
			float lTotal = 0f;
			for (int i = 0; i < prizes.Count; i++)
			{
				lTotal += prizes[i].probabilityWeight;
			}
			if (lTotal > 0f)
			{
				for (int i = 0; i < prizes.Count; i++)
				{
					prizes[i].probabilityWeight /= lTotal;
				}
			}
		}
	}
}
