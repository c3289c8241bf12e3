// Stand-in for the engine's UnityEngine.Object: the base of every engine object. A destroyed object
// compares equal to null and is false in `if (obj)`, as in the engine.
using System;

namespace UnityEngine
{
	public partial class Object
	{
		[NonSerialized] private string _name = "";
		[NonSerialized] internal bool _destroyed;

		public Object()
		{
			Engine.Register(this);
		}

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private static bool IsNull(Object obj)
		{
			return ReferenceEquals(obj, null) || obj._destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object obj)
		{
			return !IsNull(obj);
		}

		/// <summary>Destroys the object (a GameObject with its children) at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj);
		}

		/// <summary>Clones a GameObject tree (or the tree of a component's GameObject); references
		/// inside the tree point at the clones.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return Cloner.Instantiate(original, null, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return Cloner.Instantiate(original, parent, true, position, rotation);
		}

		/// <summary>The first live object of the type on an active GameObject, or null.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var obj in Engine.FindInScene(typeof(T)))
				return (T)obj;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new System.Collections.Generic.List<T>();
			foreach (var obj in Engine.FindInScene(typeof(T)))
				list.Add((T)obj);
			return list.ToArray();
		}
	}
}
