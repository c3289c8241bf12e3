/*
 * Keeps a singleton list of movie entries parsed from DataJson and forwards playback to a mobile
 * video service. Awake must run before the static methods, which all go through Instance.
 * PlayVideo sets IsPlaying, and the service clears it through OnPlayVideoComplete while also
 * receiving the caller's onComplete. MovieData holds each movie's name, localization flag, bundle
 * map and scene list.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using PNetJson;
using UnityEngine;
using Assets.Scripts.Patching.Services;

public class VideoManager : BaseManager<VideoManager> {
    public TextAsset DataJson;
    public bool IsPlaying { get; private set; }

    private MovieData[] _data;
    private IVideoService _videoService;

    private void Awake() {
        _data = JSONValue.Parse(DataJson.text).Array.Select(e => new MovieData(e)).ToArray();

        _videoService = new MobileVideoService();

        _videoService.Initialize();
    }

    /// <summary>
    /// Linear search by exact name; returns the first match, or null if none.
    /// </summary>
    public static MovieData GetMovieData(string name) {
        foreach (MovieData movie in Instance._data) {
            if (movie.Name == name)
                return movie;
        }

        return null;
    }

    public static void Stop() {
        Instance._videoService.Stop(true);
    }

    public static void PlayVideo(string name, bool allowSkip = true, Action onComplete = null) {
        Instance.IsPlaying = true;

        Instance._videoService.PlayVideo(name, allowSkip, Instance.OnPlayVideoComplete, onComplete);
    }

    private void OnPlayVideoComplete() {
        IsPlaying = false;
    }
        
    #region Nested type: MovieData

    public class MovieData {
        private readonly Dictionary<string, string> _bundles;
        private readonly List<string> _scenes;
        public MovieData(string name, bool needLocalization) {
            Name = name;
            NeedLocalization = needLocalization;

            _bundles = new Dictionary<string, string>();
            _scenes = new List<string>();
        }

        /// <summary>
        /// Bundle keys must be unique, since Dictionary.Add throws on a duplicate.
        /// </summary>
        public MovieData(JSONValue json) : this(json["name"], json["need_localization"]) {
            //Bundles
            foreach (KeyValuePair<string, JSONValue> pair in json["bundles"].Obj)
                _bundles.Add(pair.Key, pair.Value);

            //Scenes
            foreach (JSONValue scene in json["scenes"])
                _scenes.Add(scene);
        }

        public string Name { get; private set; }
        public bool NeedLocalization { get; private set; }
        public IEnumerable<string> Scenes { get { return _scenes; } }
        public IEnumerable<string> AllBundles { get { return _bundles.Values; } }

        public IEnumerable<KeyValuePair<string, string>> Bundles {
            get { return _bundles; }
        }
        /// <summary>
        /// Writes the same keys the JSON constructor reads, so the output parses back into an equal
        /// entry.
        /// </summary>
        public JSONValue ToJson() {
            return new JSONObject(
                new JOPair("name", Name),
                new JOPair("need_localization", NeedLocalization),
                new JOPair("bundles", new JSONObject(_bundles.Select(p => new JOPair(p.Key, p.Value)))),
                new JOPair("scenes", new JSONArray(_scenes.Select(s => new JSONValue(s)))));
        }

        public void ClearScenes() {
            _scenes.Clear();
        }

        public void AddBundle(string name, string assetBundleName) {
            _bundles.Add(name, assetBundleName);
        }

        /// <summary>
        /// Duplicate scenes are ignored, unlike AddBundle, which throws on a repeated name.
        /// </summary>
        public void AddScene(string name) {
            if (!_scenes.Contains(name))
                _scenes.Add(name);
        }

        /// <summary>
        /// E.g. Name "intro" with localization on becomes "intro_" followed by the active language;
        /// otherwise Name is returned unchanged.
        /// </summary>
        public string GetRealName() {
            return NeedLocalization ? Name + "_" + OwlLocalization.ActiveLanguage : Name;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name with no bundle.
        /// </summary>
        public string GetBundle(string realName) {
            return _bundles[realName];
        }
    }

    #endregion
}
