// Stand-in for the engine's scenes held in asset bundles: the host registers such a scene's
// builder with AssetBundle.RegisterScene (a scene file inside the bundle); the scene can be loaded
// while its bundle is loaded, like a scene in the build.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class AssetBundle
	{
		private static readonly Dictionary<string, KeyValuePair<string, Action>> _scenes = new Dictionary<string, KeyValuePair<string, Action>>();

		/// <summary>Host API: the bundle holds the scene that the builder creates.</summary>
		public static void RegisterScene(string bundleName, string sceneName, Action build)
		{
			_scenes[sceneName] = new KeyValuePair<string, Action>(bundleName, build);
		}

		/// <summary>The builder of a scene whose bundle is loaded, else null.</summary>
		internal static Action SceneBuilder(string sceneName)
		{
			KeyValuePair<string, Action> scene;
			return _scenes.TryGetValue(sceneName, out scene) && _loaded.Exists(b => b.name == scene.Key) ? scene.Value : null;
		}
	}
}
