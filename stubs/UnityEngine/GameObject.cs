// Stand-in for the engine's GameObject: a named node of the scene tree holding components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> _components = new List<Component>();
		[NonSerialized] internal bool _activeSelf = true;
		[NonSerialized] internal bool _isAsset;
		[NonSerialized] private string _tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			var tr = new Transform();
			tr._gameObject = this;
			_components.Add(tr);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var type in components)
				AddComponent(type);
		}

		public Transform transform
		{
			get { return (Transform)_components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		/// <summary>Active itself and all its parents; a prefab (Engine.CreatePrefab) never is.</summary>
		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf || _destroyed) return false;
				var parent = transform._parent;
				return ReferenceEquals(parent, null) ? !_isAsset : parent._gameObject.activeInHierarchy;
			}
		}

		/// <summary>Objects of the tree that become active get Awake (first time) and OnEnable; those
		/// that become inactive get OnDisable and lose their coroutines.</summary>
		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			Engine.ChangeActivation(this, () => _activeSelf = value);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds the RequireComponent types first; runs Awake and OnEnable at once when the
		/// object is active.</summary>
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return type.IsInstanceOfType(transform) ? transform : Transform.Replace(this, type);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			}
			var comp = CreateComponent(type);
			if (comp is MonoBehaviour mb && activeInHierarchy)
				Engine.Activate(mb);
			return comp;
		}

		internal Component CreateComponent(Type type)
		{
			var comp = (Component)Activator.CreateInstance(type, true);
			comp._gameObject = this;
			_components.Add(comp);
			return comp;
		}

		public Component GetComponent(Type type)
		{
			foreach (var comp in _components)
				if (!comp._destroyed && type.IsInstanceOfType(comp)) return comp;
			return null;
		}

		/// <summary>The first component of the type (an interface type too), or null.</summary>
		public T GetComponent<T>()
		{
			foreach (var comp in _components)
				if (!comp._destroyed && comp is T found) return found;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			CollectComponents(list, false, false);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>This object's and its descendants' components, depth first; inactive objects
		/// only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			if (includeInactive || activeInHierarchy || transform.Root._gameObject._isAsset)
				CollectComponents(list, true, includeInactive);
			return list.ToArray();
		}

		private void CollectComponents<T>(List<T> list, bool recurse, bool includeInactive)
		{
			foreach (var comp in _components)
				if (!comp._destroyed && comp is T found) list.Add(found);
			if (!recurse) return;
			foreach (var child in transform._children)
				if (includeInactive || child._gameObject._activeSelf)
					child._gameObject.CollectComponents(list, true, includeInactive);
		}

		/// <summary>Calls the named method (private too, with no argument or the one given) on every
		/// MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var comp in _components.ToArray())
			{
				var mb = comp as MonoBehaviour;
				if (mb == null || mb._destroyed) continue;
				received |= Engine.CallMessage(mb, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>The first active scene object with the name, or null.</summary>
		public static GameObject Find(string name)
		{
			foreach (var obj in Engine.FindInScene(typeof(GameObject)))
				if (obj.name == name) return (GameObject)obj;
			return null;
		}

		/// <summary>The first active scene object with the tag, or null.</summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var obj in Engine.FindInScene(typeof(GameObject)))
				if (((GameObject)obj)._tag == tag) return (GameObject)obj;
			return null;
		}
	}
}
