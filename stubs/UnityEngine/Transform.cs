// Stand-in for the engine's Transform: position, rotation and scale of a GameObject, local to its
// parent, and the parent/children tree. Enumerating a Transform gives its direct children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal List<Transform> _children = new List<Transform>();
		private Vector3 _localPosition;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.LocalToWorld(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.WorldToLocal(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>The world rotation as Euler angles, each in 0..360.</summary>
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		internal Transform Root
		{
			get { return _parent == null ? this : _parent.Root; }
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public Transform GetChild(int index)
		{
			return _children[index];
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>Moves the object under the parent (null: to the root), keeping its world position,
		/// rotation and scale if asked, else its local ones.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == _parent) return;
			for (var p = parent; p != null; p = p._parent)
				if (p == this)
				{
					Debug.LogError("A transform can't be parented to itself or its child.");
					return;
				}
			var pos = position;
			var rot = rotation;
			var scale = LossyScale;
			Engine.ChangeActivation(gameObject, () =>
			{
				_parent?._children.Remove(this);
				_parent = parent;
				parent?._children.Add(this);
				if (!worldPositionStays) return;
				position = pos;
				rotation = rot;
				var parentScale = parent == null ? Vector3.one : parent.LossyScale;
				_localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			});
		}

		/// <summary>The direct child with the name, or a path of names separated by '/'; null if none.</summary>
		public Transform Find(string name)
		{
			var current = this;
			foreach (var part in name.Split('/'))
			{
				Transform found = null;
				foreach (var child in current._children)
					if (child.name == part) { found = child; break; }
				if (found == null) return null;
				current = found;
			}
			return current;
		}

		/// <summary>Turns around the axis given in local space.</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			_localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
		}

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var local = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return _parent == null ? local : _parent.localToWorldMatrix * local;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return _children.ToArray().GetEnumerator();
		}

		internal Vector3 LossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.LossyScale, _localScale); }
		}

		internal Vector3 LocalToWorld(Vector3 point)
		{
			var p = _localRotation * Vector3.Scale(_localScale, point) + _localPosition;
			return _parent == null ? p : _parent.LocalToWorld(p);
		}

		internal Vector3 WorldToLocal(Vector3 point)
		{
			var p = _parent == null ? point : _parent.WorldToLocal(point);
			p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(Div(p.x, _localScale.x), Div(p.y, _localScale.y), Div(p.z, _localScale.z));
		}

		private static float Div(float a, float b)
		{
			return b == 0 ? 0 : a / b;
		}

		/// <summary>Swaps the object's Transform for one of a subtype (RectTransform), keeping its
		/// place in the tree and its local values.</summary>
		internal static Transform Replace(GameObject go, Type type)
		{
			var old = go.transform;
			var tr = (Transform)Activator.CreateInstance(type, true);
			tr._gameObject = go;
			tr._localPosition = old._localPosition;
			tr._localRotation = old._localRotation;
			tr._localScale = old._localScale;
			tr._parent = old._parent;
			tr._children = old._children;
			foreach (var child in tr._children) child._parent = tr;
			if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = tr;
			go._components[0] = tr;
			old._destroyed = true;
			return tr;
		}
	}
}
