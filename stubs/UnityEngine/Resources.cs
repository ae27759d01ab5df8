// Stand-in for the Unity engine: Resources, the assets placed by the host and the text files of the Resources folders (TextAsset).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static string[] s_Folders;

		// The host's part: places an asset under a Resources path, as a scene's assets are.
		public static void Register(string pPath, Object pAsset)
		{
			s_Assets[pPath] = pAsset;
		}

		internal static void Clear()
		{
			s_Assets.Clear();
		}

		// A placed asset, else a text file Resources/<path>.txt copied next to the assembly; null when absent.
		public static T Load<T>(string path) where T : Object
		{
			Object lAsset;
			if (s_Assets.TryGetValue(path, out lAsset))
			{
				return lAsset as T;
			}
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
			{
				return null;
			}
			if (s_Folders == null)
			{
				s_Folders = Directory.GetDirectories(AppContext.BaseDirectory, "Resources", SearchOption.AllDirectories);
			}
			foreach (string lFolder in s_Folders)
			{
				string lFile = Path.Combine(lFolder, path + ".txt");
				if (File.Exists(lFile))
				{
					return new TextAsset(File.ReadAllText(lFile)) { name = Path.GetFileName(path) } as T;
				}
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		// Nothing is held in memory apart from the objects themselves.
		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}
}
