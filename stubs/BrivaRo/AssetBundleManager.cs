// Stand-in for BrivaRo.FFBundleManager, the maker's asset-bundle loader: a bundle is the prefab the host registers under its name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRo.FFBundleManager
{
	public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
	{
		/// <summary>
		/// The host's part: places pPrefab as the content of the bundle pBundleName.
		/// </summary>
		public void Register(string pBundleName, GameObject pPrefab)
		{
			this.m_Bundles[pBundleName] = pPrefab;
		}

		/// <summary>
		/// Loads the bundle on the next frame, then calls pOnLoaded; a bundle nobody registered
		/// fails with a download error.
		/// </summary>
		public AssetBundleLoadAssetOperation LoadAssetAsync(string pBundleName, string pAssetName, Type pAssetType, int pVersion, Action<AssetBundleLoadedArgs> pOnLoaded)
		{
			AssetBundleLoadAssetOperation lOperation = new AssetBundleLoadAssetOperation();
			lOperation.m_BundleName = pBundleName;
			lOperation.m_OnLoaded = pOnLoaded;
			this.m_Pending.Add(lOperation);
			return lOperation;
		}

		/// <summary>
		/// 1 once the bundle is loaded, else 0.
		/// </summary>
		public float GetLoadingProgress(string pBundleName)
		{
			return this.m_Loaded.Contains(pBundleName) ? 1f : 0f;
		}

		public string GetDownloadError(string pBundleName)
		{
			string lError;
			this.m_Errors.TryGetValue(pBundleName, out lError);
			return lError;
		}

		public void UnloadAssetBundle(string pBundleName)
		{
			this.m_Loaded.Remove(pBundleName);
			this.m_Errors.Remove(pBundleName);
		}

		private void Update()
		{
			AssetBundleLoadAssetOperation[] lOperations = this.m_Pending.ToArray();
			this.m_Pending.Clear();
			foreach (AssetBundleLoadAssetOperation lOperation in lOperations)
			{
				AssetBundleLoadedArgs lArgs = new AssetBundleLoadedArgs();
				lArgs.operation = lOperation;
				lArgs.bundleName = lOperation.m_BundleName;
				if (this.m_Bundles.TryGetValue(lOperation.m_BundleName, out lOperation.m_Asset))
				{
					this.m_Loaded.Add(lOperation.m_BundleName);
					lArgs.loadedBundle = lOperation.m_Asset;
				}
				else
				{
					this.m_Errors[lOperation.m_BundleName] = "No asset bundle named " + lOperation.m_BundleName;
				}
				if (lOperation.m_OnLoaded != null)
				{
					lOperation.m_OnLoaded(lArgs);
				}
			}
		}

		private Dictionary<string, GameObject> m_Bundles = new Dictionary<string, GameObject>();

		private List<AssetBundleLoadAssetOperation> m_Pending = new List<AssetBundleLoadAssetOperation>();

		private HashSet<string> m_Loaded = new HashSet<string>();

		private Dictionary<string, string> m_Errors = new Dictionary<string, string>();
	}

	public class AssetBundleLoadedArgs
	{
		/// <summary>
		/// The operation that finished.
		/// </summary>
		public object operation;

		/// <summary>
		/// The loaded bundle, null when it failed to load.
		/// </summary>
		public object loadedBundle;

		public string bundleName;
	}

	public class AssetBundleLoadAssetOperation
	{
		public T GetAsset<T>() where T : UnityEngine.Object
		{
			return this.m_Asset as T;
		}

		internal string m_BundleName;

		internal Action<AssetBundleLoadedArgs> m_OnLoaded;

		internal GameObject m_Asset;
	}
}
