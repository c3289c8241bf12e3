using UnityEngine;

/// <summary>
/// Singleton base of the managers. Instance takes the scene's component of type T, or creates one
/// on a new GameObject named after T, keeps it across scene loads, and runs Initialize once for that instance. A manager
/// that sits in a scene goes through Instance when the scene starts it. Subclasses keep their own Awake and Start
/// methods (a Start of their own replaces this one), so nothing else here depends on either being called.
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
	/// Runs before the first frame, once the scene's fields are set: the scene's manager becomes the instance
	/// unless one is already set, and Instance initializes it.
	/// </summary>
	private void Start()
	{
		_ = Instance;
	}

	/// <summary>
	/// Called once per instance on first access through Instance; subclasses call the base first.
	/// </summary>
	protected virtual void Initialize()
	{
	}
}
