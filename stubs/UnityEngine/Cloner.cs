// Stand-in for the engine's Instantiate: copies a GameObject tree the way the engine's serializer
// does. Fields copied: public and [SerializeField] ones of the game's types (all fields of the engine
// stand-in's own types), not readonly, static or [NonSerialized] ones; lists, arrays and
// [Serializable] classes are copied deeply; references to objects inside the tree point at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		private static readonly object Skip = new object();

		/// <summary>Without a parent the copy stands where the original stands in the world; with a
		/// parent it keeps the original's local values, unless a world position and rotation are given.</summary>
		internal static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			var root = CloneTree(source, map);
			foreach (var pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			root.name = source.name + "(Clone)";
			var tr = root.transform;
			if (parent != null || placed)
			{
				tr.SetParent(parent, false);
				if (placed)
				{
					tr.position = position;
					tr.rotation = rotation;
				}
			}
			else
			{
				tr.localPosition = source.transform.position;
				tr.localRotation = source.transform.rotation;
			}
			root._activeSelf = source._activeSelf;
			Engine.ActivateTree(root);
			return (T)map[original];
		}

		/// <summary>New GameObjects and components, all held inactive until the copy is complete.</summary>
		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag };
			go._activeSelf = false;
			map[source] = go;
			foreach (var comp in source._components)
			{
				if (comp._destroyed) continue;
				map[comp] = comp is Transform
					? (comp.GetType() == typeof(Transform) ? go.transform : Transform.Replace(go, comp.GetType()))
					: go.CreateComponent(comp.GetType());
			}
			foreach (var child in source.transform._children)
			{
				var copy = CloneTree(child._gameObject, map);
				copy._activeSelf = child._gameObject._activeSelf;
				copy.transform._parent = go.transform;
				go.transform._children.Add(copy.transform);
			}
			return go;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					var value = CopyValue(f.GetValue(from), map, engineType, depth);
					if (value != Skip) f.SetValue(to, value);
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType || value is Delegate) return value;
			if (value is Object obj) return map.TryGetValue(obj, out var clone) ? clone : obj;
			if (depth > 8) return Skip;
			var type = value.GetType();
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					var item = CopyValue(array.GetValue(i), map, engineType, depth + 1);
					copy.SetValue(item == Skip ? null : item, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var element in (IList)value)
				{
					var item = CopyValue(element, map, engineType, depth + 1);
					copy.Add(item == Skip ? null : item);
				}
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable))
			{
				var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return engineType ? value : Skip;
		}
	}
}
