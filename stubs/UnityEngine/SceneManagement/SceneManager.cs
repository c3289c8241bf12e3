// Stand-in for the engine's SceneManager: the host registers a builder per scene name
// (RegisterScene); loading a scene, at the end of the frame, destroys the old scene's objects (not
// prefabs) and runs the new scene's builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static partial class SceneManager
	{
		private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
		private static readonly List<KeyValuePair<string, AsyncOperation>> _pending = new List<KeyValuePair<string, AsyncOperation>>();
		private static string _activeScene = "";

		/// <summary>Host API: the builder creates the scene's objects, as a scene file would.</summary>
		public static void RegisterScene(string name, Action build)
		{
			_builders[name] = build;
		}

		internal static bool IsRegistered(string name)
		{
			return name != null && (_builders.ContainsKey(name) || AssetBundle.SceneBuilder(name) != null);
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = _activeScene };
		}

		/// <summary>Loads the scene at the end of the current frame (or of the next one, if called
		/// between frames).</summary>
		public static void LoadScene(string sceneName)
		{
			if (!Check(sceneName)) return;
			_pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, null));
		}

		/// <summary>The scene switches at the end of a frame in which allowSceneActivation is true.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!Check(sceneName)) return null;
			var op = new AsyncOperation();
			_pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
			return op;
		}

		private static bool Check(string sceneName)
		{
			if (IsRegistered(sceneName)) return true;
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		internal static void ProcessLoads()
		{
			while (_pending.Count > 0)
			{
				var load = _pending[0];
				if (load.Value != null && !load.Value.allowSceneActivation)
					return;
				_pending.RemoveAt(0);
				foreach (var obj in Engine.AllObjects())
				{
					if (obj is GameObject go && go.transform._parent == null && !go._isAsset && !go._keepOnLoad)
						Engine.DestroyNow(go);
				}
				_activeScene = load.Key;
				try
				{
					(_builders.ContainsKey(load.Key) ? _builders[load.Key] : AssetBundle.SceneBuilder(load.Key))();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				if (load.Value != null)
				{
					load.Value.isDone = true;
				}
			}
		}

		internal static void Reset()
		{
			_builders.Clear();
			_pending.Clear();
			_activeScene = "";
		}
	}
}
