// Stand-in for the engine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds (game time),
// WaitForEndOfFrame and AsyncOperation. The frame loop (Engine) resumes the routines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal bool _done;
		internal Coroutine _waiter;
		internal int _endOfFrameTarget;
		private object _waitFor;
		private int _yieldFrame;
		private double _resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_routine = routine;
		}

		/// <summary>Records what the routine yielded: null or any other value waits one frame.</summary>
		internal void Wait(object yielded, int frame, int endOfFrameTarget)
		{
			_waitFor = yielded;
			_yieldFrame = frame;
			_endOfFrameTarget = 0;
			if (yielded is WaitForSeconds wait) _resumeTime = Time.Now + wait._seconds;
			else if (yielded is WaitForEndOfFrame) _endOfFrameTarget = endOfFrameTarget;
			else if (yielded is Coroutine child && !child._done) child._waiter = this;
		}

		/// <summary>Whether the routine resumes in this frame's coroutine step (after Update).</summary>
		internal bool ReadyInUpdate(int frame)
		{
			if (frame <= _yieldFrame) return false;
			switch (_waitFor)
			{
				case WaitForSeconds _: return Time.Now + 1e-5 >= _resumeTime;
				case WaitForEndOfFrame _: return false;
				case Coroutine child: return child._done && child._waiter != this;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A background operation (a scene load); a coroutine that yields it resumes once it is done.</summary>
	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
