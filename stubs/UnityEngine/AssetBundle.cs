// Stand-in for the engine's AssetBundle: a named set of assets, loaded from a file or not. It holds
// no assets here; it only records which bundles are loaded.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public partial class AssetBundleCreateRequest : AsyncOperation
	{
	}

	public partial class AssetBundle : Object
	{
		private static readonly List<AssetBundle> _loaded = new List<AssetBundle>();

		/// <summary>The bundle of the file (named after it), or null if the file is missing or the
		/// bundle is already loaded.</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			var name = Path.GetFileName(path);
			if (!File.Exists(path)) return null;
			if (_loaded.Exists(b => b.name == name))
			{
				Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			var bundle = new AssetBundle { name = name };
			_loaded.Add(bundle);
			return bundle;
		}

		/// <summary>Done at once, as LoadFromFile.</summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			LoadFromFile(path);
			return new AssetBundleCreateRequest { isDone = true };
		}

		public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
		{
			return _loaded.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			_loaded.Remove(this);
		}

		internal static void Reset()
		{
			_loaded.Clear();
			_scenes.Clear();
		}
	}
}
