using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Knows which episode each scene belongs to and which asset bundles hold an episode's content
/// (Resources/asset_bundles.json), and loads those bundles. An episode without bundles ships
/// inside the game.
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

        public float progress
        {
            get { return _requests.Count == 0 ? 1f : _requests.Average(r => r.progress); }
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
            AssetBundle.LoadFromFile(BundlePath(bundle));
    }

    public static BundlesOperation LoadBundlesForSceneAsync(string sceneName)
    {
        return LoadBundlesAsync(EpisodeByScene(sceneName));
    }

    public static BundlesOperation LoadBundlesAsync(int episode)
    {
        var requests = new List<AssetBundleCreateRequest>();
        foreach (var bundle in BundlesToLoad(episode))
            requests.Add(AssetBundle.LoadFromFileAsync(BundlePath(bundle)));
        return new BundlesOperation(requests);
    }

    public static void UnloadBundles(int episode)
    {
        var bundles = BundlesOfEpisode(episode) ?? new string[0];
        foreach (var loaded in AssetBundle.GetAllLoadedAssetBundles().Where(b => bundles.Contains(b.name)).ToArray())
            loaded.Unload(true);
    }

    private static IEnumerable<string> BundlesToLoad(int episode)
    {
        var loaded = AssetBundle.GetAllLoadedAssetBundles().Select(b => b.name).ToArray();
        return (BundlesOfEpisode(episode) ?? new string[0]).Where(b => !loaded.Contains(b)).ToArray();
    }

    private static string BundlePath(string bundle)
    {
        return Path.Combine(Application.streamingAssetsPath, bundle);
    }

    private static void LoadData()
    {
        if (_scenes != null)
            return;

        var data = JsonDocument.Parse(Resources.Load<TextAsset>("asset_bundles").text).RootElement;
        _scenes = data.GetProperty("scenes").EnumerateObject().ToDictionary(p => p.Name, p => p.Value.GetInt32());
        _bundles = data.GetProperty("bundles").EnumerateObject().ToDictionary(p => int.Parse(p.Name), p => p.Value.EnumerateArray().Select(b => b.GetString()).ToArray());
    }
}
