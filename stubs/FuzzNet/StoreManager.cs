// Stand-in for the maker's client library FuzzNet, store part: store fronts from a local JSON file, billing that answers unpaid.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using FuzzNetClient.MiderelTrollRace2.StoreItems;
using UnityEngine;

namespace FuzzNetClient.Store.Core
{
	public class StoreManager : MonoBehaviour
	{
		public enum StoreLocation
		{
			Unknown,
			Popup,
			Results_Store,
		}

		public delegate void PurchaseSuccessHandler( StoreItem pItem );

		public delegate void PurchaseFailureHandler( StoreItem pItem );

		public static StoreManager Instance { get; private set; }

		public StoreLocation ActiveStoreLocation { get; set; }

		/// <summary>
		/// Path of the JSON file holding the store fronts (an array of { Name, Items }); nothing is fetched.
		/// </summary>
		[SerializeField]
		private string m_StoreDataFile;

		/// <summary>
		/// Set only by a test's own call: then a purchase is paid, the user owns the item, its gem
		/// and coin costs leave the wallet and its gem and coin rewards join it, and the success
		/// handler runs. Otherwise billing answers unpaid.
		/// </summary>
		public bool PurchasesPay { get; set; }

		private List<StoreFront> m_StoreFronts;

		private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { IncludeFields = true, AllowOutOfOrderMetadataProperties = true };

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if ( Instance == this )
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Null until store data has loaded, that is while the data file is missing.
		/// </summary>
		public List<StoreFront> StoreFrontList
		{
			get
			{
				if ( m_StoreFronts == null && File.Exists( m_StoreDataFile ) )
				{
					m_StoreFronts = JsonSerializer.Deserialize<List<StoreFront>>( File.ReadAllText( m_StoreDataFile ), s_JsonOptions );
				}
				return m_StoreFronts;
			}
		}

		/// <summary>
		/// Drops the loaded store fronts, so the next use reads the data file again.
		/// </summary>
		public void ReloadStoreData()
		{
			m_StoreFronts = null;
		}

		public StoreFront GetStoreFront( string pName )
		{
			return StoreFrontList == null ? null : StoreFrontList.Find( pFront => pFront.Name == pName );
		}

		public StoreItem GetStoreItem( string pItemId, StoreFront pFront )
		{
			return pFront == null ? null : System.Array.Find( pFront.Items, pItem => pItem.ItemId == pItemId );
		}

		/// <summary>
		/// The platform store's localised price; false when it has none.
		/// </summary>
		public static bool GetLabelCostOfItem( InAppPurchaseCost pCost, out string pPriceLabel )
		{
			pPriceLabel = pCost.PriceLabel ?? string.Empty;
			return pPriceLabel.Length > 0;
		}

		public void Purchase( StoreItem pItem, PurchaseSuccessHandler pOnSuccess, PurchaseFailureHandler pOnFailure = null )
		{
			if ( PurchasesPay )
			{
				User.Instance.AddPurchase( pItem.ItemId );
				AddToWallet( pItem.Costs, -1 );
				AddToWallet( pItem.Rewards, 1 );
				pOnSuccess( pItem );
			}
			else if ( pOnFailure != null )
			{
				pOnFailure( pItem );
			}
		}

		/// <summary>
		/// Adds pSign times each gem and coin package to the user's Currency_Gems and Currency_Coins.
		/// </summary>
		private static void AddToWallet( StorePackage[] pPackages, int pSign )
		{
			foreach ( StorePackage lPackage in pPackages )
			{
				if ( lPackage is GemPackage )
				{
					User.Instance.IncrementSettingCloud( "Currency_Gems", pSign * (lPackage as GemPackage).decryptedGems );
				}
				else if ( lPackage is CoinPackage )
				{
					User.Instance.IncrementSettingCloud( "Currency_Coins", pSign * (lPackage as CoinPackage).decryptedCoins );
				}
			}
		}
	}
}
