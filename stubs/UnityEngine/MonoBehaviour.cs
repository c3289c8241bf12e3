// Stand-in for the engine's MonoBehaviour: the base of the game's scripts. The frame loop (Engine)
// calls their Awake, OnEnable, Start, Update, OnDisable and OnDestroy by name, private ones too.
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _awakened;
		[NonSerialized] internal bool _onEnableCalled;
		[NonSerialized] internal bool _started;

		/// <summary>Runs the routine at once up to its first yield; the frame loop resumes it. An
		/// inactive object can't start one (logged, null returned).</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new ArgumentNullException(nameof(routine));
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine._owner == this) Engine.StopCoroutine(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (var co in Engine.CoroutinesOf(this))
				Engine.StopCoroutine(co);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
