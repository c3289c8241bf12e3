using UnityEngine;

/// <summary>
/// Singleton base of the managers. Instance takes the scene's component of type T, or creates one
/// on a new GameObject named after T, keeps it across scene loads, and runs Initialize once for that instance. Subclasses keep
/// their own Awake methods, so nothing here depends on an Awake being called.
/// </summary>
public class BaseManager<T> : MonoBehaviour where T : BaseManager<T>
{
	/// <summary>
	/// The current instance without creating one; a destroyed instance compares equal to null.
	/// </summary>
	protected static T _instance;

	private bool _initialized;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			if (!_instance._initialized)
			{
				_instance._initialized = true;
				_instance.Initialize();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Called once per instance on first access through Instance; subclasses call the base first.
	/// </summary>
	protected virtual void Initialize()
	{
	}
}
