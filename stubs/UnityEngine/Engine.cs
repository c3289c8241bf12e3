// Stand-in for the engine's player loop: the host (example program, tests) calls Engine.Step once per
// frame and Engine.Reset for a clean world. Not an engine API; it plays the engine's own part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Engine
	{
		private static readonly List<Object> _objects = new List<Object>();
		private static readonly List<Object> _pendingDestroy = new List<Object>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		private static int _frame;
		private static bool _inFrame;
		private static bool _endOfFrame;

		/// <summary>One frame: Time advanced, Start for new behaviours, Update, coroutines resumed,
		/// engine parts (EngineUpdate), end-of-frame coroutines, destroys, scene loads.</summary>
		public static void Step(float deltaTime)
		{
			_frame++;
			_inFrame = true;
			_endOfFrame = false;
			try
			{
				Time.Advance(deltaTime);
				RunStarts();
				SendMouseEvents();
				foreach (var mb in Live<MonoBehaviour>())
					if (mb._started && mb._onEnableCalled && !mb._destroyed) Call(mb, "Update");
				foreach (var co in _coroutines.ToArray())
					if (!co._done && co.ReadyInUpdate(_frame)) Resume(co);
				foreach (var comp in Live<Component>())
				{
					if (comp._destroyed || !comp._gameObject.activeInHierarchy) continue;
					if (comp is Behaviour b && !b.enabled) continue;
					try { comp.EngineUpdate(Time.deltaTime); }
					catch (Exception e) { Debug.LogException(e); }
				}
				_endOfFrame = true;
				foreach (var co in _coroutines.ToArray())
					if (!co._done && co._endOfFrameTarget != 0 && co._endOfFrameTarget <= _frame) Resume(co);
				ProcessDestroys();
				SceneManager.ProcessLoads();
				ProcessDestroys();
				Input.EndFrame();
				_objects.RemoveAll(o => o._destroyed);
			}
			finally
			{
				_inFrame = false;
			}
		}

		/// <summary>Destroys every object at once and clears the engine's state (time, input, screen,
		/// coroutines, scene builders, PlayerPrefs cache, records).</summary>
		public static void Reset()
		{
			Application.Reset();
			foreach (var obj in _objects.ToArray())
				if (obj is GameObject go && !go._destroyed && go.transform._parent == null) DestroyNow(go);
			foreach (var obj in _objects.ToArray())
				obj._destroyed = true;
			_objects.Clear();
			_pendingDestroy.Clear();
			_coroutines.Clear();
			_frame = 0;
			_inFrame = false;
			_mouseTarget = null;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Cursor.Reset();
			Handheld.Reset();
			SystemInfo.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			AssetBundle.Reset();
			SceneManager.Reset();
		}

		/// <summary>A GameObject that stands for a prefab asset: never active, no life cycle, not
		/// found in the scene, kept on scene loads; Instantiate makes live copies of it. Build its
		/// tree by creating children, parenting them to it, then adding components.</summary>
		public static GameObject CreatePrefab(string name)
		{
			var go = new GameObject(name);
			go._isAsset = true;
			return go;
		}

		internal static void Register(Object obj)
		{
			_objects.Add(obj);
		}

		internal static IEnumerable<Object> AllObjects()
		{
			foreach (var obj in _objects.ToArray())
				if (!obj._destroyed) yield return obj;
		}

		private static IEnumerable<T> Live<T>() where T : Object
		{
			foreach (var obj in _objects.ToArray())
				if (obj is T t && !obj._destroyed) yield return t;
		}

		/// <summary>Live objects of the type in the scene: components and GameObjects only when
		/// active in the hierarchy; other objects (assets) always.</summary>
		internal static IEnumerable<Object> FindInScene(Type type)
		{
			foreach (var obj in AllObjects())
			{
				if (!type.IsInstanceOfType(obj)) continue;
				var go = obj as GameObject ?? (obj as Component)?._gameObject;
				if (go != null && !go.activeInHierarchy) continue;
				yield return obj;
			}
		}

		// ---- life cycle ----

		private static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (var mb in Live<MonoBehaviour>())
				{
					if (mb._started || !mb._onEnableCalled || mb._destroyed) continue;
					mb._started = true;
					any = true;
					Call(mb, "Start");
				}
				if (!any) return;
			}
		}

		/// <summary>Awake (once) and OnEnable (when enabled and active) for a behaviour.</summary>
		internal static void Activate(MonoBehaviour mb)
		{
			if (mb._destroyed || !mb._gameObject.activeInHierarchy) return;
			if (!mb._awakened)
			{
				mb._awakened = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb._onEnableCalled && !mb._destroyed && mb._gameObject.activeInHierarchy)
			{
				mb._onEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void Deactivate(MonoBehaviour mb)
		{
			if (!mb._onEnableCalled) return;
			mb._onEnableCalled = false;
			Call(mb, "OnDisable");
		}

		/// <summary>Applies a change (SetActive, SetParent) and gives the objects of the tree whose
		/// activeInHierarchy changed their OnEnable/OnDisable (and Awake).</summary>
		internal static void ChangeActivation(GameObject root, Action change)
		{
			var tree = new List<GameObject>();
			Collect(root, tree);
			var before = tree.ConvertAll(go => go.activeInHierarchy);
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				var go = tree[i];
				bool now = go.activeInHierarchy;
				if (before[i] == now) continue;
				foreach (var comp in go._components.ToArray())
				{
					if (!(comp is MonoBehaviour mb)) continue;
					if (now) Activate(mb);
					else
					{
						Deactivate(mb);
						StopCoroutinesOf(mb);
					}
				}
			}
		}

		/// <summary>Awake/OnEnable for every active object of a new tree (Instantiate).</summary>
		internal static void ActivateTree(GameObject root)
		{
			var tree = new List<GameObject>();
			Collect(root, tree);
			foreach (var go in tree)
				foreach (var comp in go._components.ToArray())
					if (comp is MonoBehaviour mb) Activate(mb);
		}

		private static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (var child in go.transform._children)
				Collect(child._gameObject, into);
		}

		internal static void ScheduleDestroy(Object obj)
		{
			if (!_pendingDestroy.Contains(obj)) _pendingDestroy.Add(obj);
		}

		private static void ProcessDestroys()
		{
			while (_pendingDestroy.Count > 0)
			{
				var batch = _pendingDestroy.ToArray();
				_pendingDestroy.Clear();
				foreach (var obj in batch) DestroyNow(obj);
			}
		}

		/// <summary>Destroys at once: OnDisable, then OnDestroy for behaviours that had Awake;
		/// a GameObject takes its children with it.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			if (obj is GameObject root)
			{
				var tree = new List<GameObject>();
				Collect(root, tree);
				foreach (var go in tree)
					foreach (var comp in go._components.ToArray())
						if (comp is MonoBehaviour mb)
						{
							Deactivate(mb);
							StopCoroutinesOf(mb);
						}
				foreach (var go in tree)
					foreach (var comp in go._components.ToArray())
						if (comp is MonoBehaviour mb && mb._awakened && !mb._destroyed) Call(mb, "OnDestroy");
				root.transform._parent?._children.Remove(root.transform);
				foreach (var go in tree)
				{
					foreach (var comp in go._components) comp._destroyed = true;
					go._destroyed = true;
				}
			}
			else if (obj is Component comp)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
					return;
				}
				if (comp is MonoBehaviour mb)
				{
					Deactivate(mb);
					StopCoroutinesOf(mb);
					if (mb._awakened) Call(mb, "OnDestroy");
				}
				comp._gameObject._components.Remove(comp);
				comp._destroyed = true;
			}
			else
			{
				obj._destroyed = true;
			}
		}

		// ---- calls by name ----

		private static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = (type, name + "/" + parameters);
			if (_methods.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters && !m.ContainsGenericParameters) { found = m; break; }
			}
			_methods[key] = found;
			return found;
		}

		/// <summary>Calls a life-cycle method by name if the behaviour has one; an exception is
		/// logged, as the engine does. An IEnumerator Start runs as a coroutine.</summary>
		internal static void Call(MonoBehaviour mb, string name)
		{
			var method = FindMethod(mb.GetType(), name, 0);
			if (method != null) Invoke(mb, method, null);
		}

		internal static bool CallMessage(MonoBehaviour mb, string name, object value)
		{
			var method = value == null ? FindMethod(mb.GetType(), name, 0) : null;
			object[] args = null;
			if (method == null)
			{
				method = FindMethod(mb.GetType(), name, 1);
				if (method == null) return false;
				var type = method.GetParameters()[0].ParameterType;
				if (value == null ? type.IsValueType : !type.IsInstanceOfType(value)) return false;
				args = new[] { value };
			}
			Invoke(mb, method, args);
			return true;
		}

		private static void Invoke(MonoBehaviour mb, MethodInfo method, object[] args)
		{
			try
			{
				var result = method.Invoke(mb, args);
				if (result is IEnumerator routine && mb._gameObject.activeInHierarchy) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			_coroutines.Add(co);
			Resume(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			co._done = true;
			_coroutines.Remove(co);
		}

		internal static List<Coroutine> CoroutinesOf(MonoBehaviour owner)
		{
			return _coroutines.FindAll(co => co._owner == (object)owner);
		}

		private static void StopCoroutinesOf(MonoBehaviour owner)
		{
			foreach (var co in CoroutinesOf(owner)) StopCoroutine(co);
		}

		/// <summary>Runs the routine to its next yield and records what it waits for; a finished
		/// routine resumes the one that waits for it.</summary>
		private static void Resume(Coroutine co)
		{
			bool more;
			try
			{
				more = co._routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (co._done) return;
			if (!more)
			{
				StopCoroutine(co);
				var waiter = co._waiter;
				co._waiter = null;
				if (waiter != null && !waiter._done) Resume(waiter);
				return;
			}
			var current = co._routine.Current;
			if (current is IEnumerator nested) current = StartCoroutine(co._owner, nested);
			co.Wait(current, _frame, _inFrame && !_endOfFrame ? _frame : _frame + 1);
		}
	}
}
