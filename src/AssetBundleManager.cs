using System.Collections.Generic;
using System.IO;
using System.Linq;
using PNetJson;
using UnityEngine;

/// <summary>
/// Knows which episode each scene belongs to and which asset bundles hold an episode's content
/// (Resources/asset_bundles.json). An episode without bundles ships inside the game. Bundles are
/// installed from the store's delivery (the streaming assets folder) into the persistent data
/// folder, and load from there only.
/// </summary>
public static class AssetBundleManager
{
    /// <summary>
    /// Loading of several bundles: done when every one is.
    /// </summary>
    public class BundlesOperation
    {
        private readonly List<AssetBundleCreateRequest> _requests;

        public BundlesOperation(List<AssetBundleCreateRequest> requests)
        {
            _requests = requests;
        }

        public bool isDone
        {
            get { return _requests.All(r => r.isDone); }
        }
    }

    private static Dictionary<string, int> _scenes;
    private static Dictionary<int, string[]> _bundles;

    public static int EpisodeByScene(string sceneName)
    {
        LoadData();
        int episode;
        return _scenes.TryGetValue(sceneName ?? string.Empty, out episode) ? episode : -1;
    }

    /// <summary>
    /// The bundles of an episode, empty for one that ships inside the game, null for an unknown
    /// episode.
    /// </summary>
    public static string[] BundlesOfEpisode(int episode)
    {
        LoadData();
        string[] bundles;
        return _bundles.TryGetValue(episode, out bundles) ? bundles : null;
    }

    public static void LoadBundlesForScene(string sceneName)
    {
        foreach (var bundle in BundlesToLoad(EpisodeByScene(sceneName)))
            AssetBundle.LoadFromFile(InstalledPath(bundle));
    }

    public static BundlesOperation LoadBundlesForSceneAsync(string sceneName)
    {
        return new BundlesOperation(BundlesToLoad(EpisodeByScene(sceneName))
            .Select(b => AssetBundle.LoadFromFileAsync(InstalledPath(b))).ToList());
    }

    /// <summary>
    /// The part of the episode's bundles that is installed, from 0 to 1.
    /// </summary>
    public static float InstalledPart(int episode)
    {
        var bundles = BundlesOfEpisode(episode) ?? new string[0];
        return bundles.Length == 0 ? 0f : (float)bundles.Count(b => File.Exists(InstalledPath(b))) / bundles.Length;
    }

    /// <summary>
    /// Copies the episode's delivered bundles into the install folder; false if one is missing.
    /// </summary>
    public static bool InstallBundles(int episode)
    {
        Directory.CreateDirectory(InstalledPath(string.Empty));
        foreach (var bundle in BundlesOfEpisode(episode) ?? new string[0])
        {
            var delivered = Path.Combine(Application.streamingAssetsPath, bundle);
            if (!File.Exists(delivered))
            {
                Debug.LogError("Asset bundle '" + bundle + "' has not been delivered");
                return false;
            }
            File.Copy(delivered, InstalledPath(bundle), true);
        }
        return true;
    }

    public static void UninstallBundles(int episode)
    {
        var bundles = BundlesOfEpisode(episode) ?? new string[0];
        foreach (var loaded in AssetBundle.GetAllLoadedAssetBundles().Where(b => bundles.Contains(b.name)).ToArray())
            loaded.Unload(true);
        foreach (var bundle in bundles)
            File.Delete(InstalledPath(bundle));
    }

    private static string[] BundlesToLoad(int episode)
    {
        var loaded = AssetBundle.GetAllLoadedAssetBundles().Select(b => b.name).ToArray();
        return (BundlesOfEpisode(episode) ?? new string[0]).Where(b => !loaded.Contains(b)).ToArray();
    }

    private static string InstalledPath(string bundle)
    {
        return Path.Combine(Application.persistentDataPath, "bundles", bundle);
    }

    private static void LoadData()
    {
        if (_scenes != null)
            return;

        var data = JSONObject.Parse(Resources.Load<TextAsset>("asset_bundles").text);
        _scenes = data["scenes"].Obj.ToDictionary(p => p.Key, p => (int)p.Value);
        _bundles = data["bundles"].Obj.ToDictionary(p => int.Parse(p.Key), p => p.Value.Array.Select(b => b.Str).ToArray());
    }
}
