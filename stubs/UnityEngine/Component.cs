// Stand-in for the engine's Component: a part attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Component : Object
	{
		[NonSerialized] internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		public override string name
		{
			get { return _gameObject != null ? _gameObject.name : base.name; }
			set { if (_gameObject != null) _gameObject.name = value; else base.name = value; }
		}

		/// <summary>Called each frame by the frame loop for components on active objects (enabled
		/// ones, for behaviours); engine parts that act each frame override it.</summary>
		internal virtual void EngineUpdate(float deltaTime)
		{
		}

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return _gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return _gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			_gameObject.SendMessage(methodName, value, options);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
