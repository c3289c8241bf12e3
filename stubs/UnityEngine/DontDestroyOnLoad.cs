// Stand-in for the engine: objects kept across scene loads.
namespace UnityEngine
{
	public partial class Object
	{
		/// <summary>Keeps the root GameObject of the target when a scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsNull(go)) go.transform.Root._gameObject._keepOnLoad = true;
		}
	}

	public partial class GameObject
	{
		[System.NonSerialized] internal bool _keepOnLoad;
	}
}
