// Stand-in for the maker's client library FuzzNet, store part: store fronts, items and their cost and reward packages as the store data gives them.
using System.Text.Json.Serialization;
using FuzzNetClient.Arnold.StoreItems;
using FuzzNetClient.MiderelTrollRace2.StoreItems;

namespace FuzzNetClient.Store.Core
{
	public class StoreFront
	{
		public string Name;
		public StoreItem[] Items;
	}

	public class StoreItem
	{
		public string Name;
		public string ItemId;
		public StorePackage[] Costs;
		public StorePackage[] Rewards;

		/// <summary>
		/// The localisation key of the item's name.
		/// </summary>
		public string GetStoreNameId()
		{
			return "Store_" + Name;
		}

		public string GetSpriteName()
		{
			return Name;
		}
	}

	/// <summary>
	/// A cost or reward of an item; the data names its kind in "Type".
	/// </summary>
	[JsonPolymorphic( TypeDiscriminatorPropertyName = "Type" )]
	[JsonDerivedType( typeof( InAppPurchaseCost ), "InAppPurchaseCost" )]
	[JsonDerivedType( typeof( GemPackage ), "GemPackage" )]
	[JsonDerivedType( typeof( CoinPackage ), "CoinPackage" )]
	[JsonDerivedType( typeof( ObjectTagRewardPackage ), "ObjectTagRewardPackage" )]
	[JsonDerivedType( typeof( CraftableRewardPackage ), "CraftableRewardPackage" )]
	[JsonDerivedType( typeof( CraftableSpecificRewardPackage ), "CraftableSpecificRewardPackage" )]
	public class StorePackage
	{
	}

	public class InAppPurchaseCost : StorePackage
	{
		/// <summary>
		/// The price the platform store would show; empty when it has none.
		/// </summary>
		public string PriceLabel;
	}
}

namespace FuzzNetClient.MiderelTrollRace2.StoreItems
{
	public class GemPackage : FuzzNetClient.Store.Core.StorePackage
	{
		public int decryptedGems;
	}

	public class CoinPackage : FuzzNetClient.Store.Core.StorePackage
	{
		public int decryptedCoins;
	}

	public class ObjectTagRewardPackage : FuzzNetClient.Store.Core.StorePackage
	{
		public string decryptedTag;
	}
}

namespace FuzzNetClient.Arnold.StoreItems
{
	public class CraftableRewardPackage : FuzzNetClient.Store.Core.StorePackage
	{
		public class Part
		{
			public string Rarity;
			public int RewardCount;
		}

		public Part[] Parts;
	}

	public class CraftableSpecificRewardPackage : FuzzNetClient.Store.Core.StorePackage
	{
		public class Part
		{
			public string CraftableName;
			public int Count;
		}

		public Part[] Parts;
	}
}
