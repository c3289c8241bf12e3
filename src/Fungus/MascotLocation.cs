/*
 * Places a Mascot at this spot on the stage. Show fades out the previous pose, moves or snaps the
 * mascot here, mirrors and fades in the new pose, and records the pose, facing and location. Hide
 * fades out the current pose. Both hand their callback to Finish, which calls it at once or after
 * the fades.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Fungus
{
	/// <summary>
	/// A place on the stage where a mascot stands. Showing puts the mascot's pose here, fading it in
	/// (and the previous pose out) and moving from the previous location when asked.
	/// </summary>
	public class MascotLocation : MonoBehaviour
	{
		public float DefaultFadeDuration = 0.5f;
		public float DefaultMoveDuration = 1f;

		public void Show(ShowMascotOptions options, Action callback)
		{
			var mascot = options.Mascot;
			float fadeDuration = options.UseDefaultSettings ? DefaultFadeDuration : options.FadeDuration;
			float moveDuration = options.UseDefaultSettings ? DefaultMoveDuration : options.MoveDuration;

			if (mascot.CurrentPose != null && mascot.CurrentPose != options.Pose)
			{
				mascot.Fader.Hide(mascot.CurrentPose, fadeDuration);
			}

			Vector3 target = transform.position;
			if (options.Mark != null)
			{
				target.y = options.Mark.transform.position.y;
			}

			// A glide happens only when a move is asked, the mascot comes from another location,
			// the duration is positive and the mascot is active to run the coroutine; otherwise it
			// snaps there.
			bool moving = options.Move && mascot.CurrentLocation != null && mascot.CurrentLocation != this
				&& moveDuration > 0 && mascot.gameObject.activeInHierarchy;
			if (moving)
			{
				mascot.StartCoroutine(MoveRoutine(mascot.transform, target, moveDuration));
			}
			else
			{
				mascot.transform.position = target;
			}

			if (options.Pose != null)
			{
				// The pose is mirrored when it is asked to face the other way than its picture looks.
				var scale = options.Pose.transform.localScale;
				// The pose is mirrored only when both the asked facing and the picture's facing
				// are set and they differ. The absolute scale keeps a second show from flipping it
				// back, so an x of -2 becomes 2 when no flip is needed.
				bool flip = options.Facing != FacingDirection.None && options.Pose.facing != FacingDirection.None
					&& options.Facing != options.Pose.facing;
				scale.x = Mathf.Abs(scale.x) * (flip ? -1 : 1);
				options.Pose.transform.localScale = scale;
				mascot.Fader.Show(options.Pose, fadeDuration, 1);
			}

			mascot.CurrentLocation = this;
			mascot.CurrentPose = options.Pose;
			mascot.CurrentFacing = options.Facing;

			// Waiting covers the longer of the fade and the move: a 0.5 fade and a 1 move call
			// back after 1 second.
			Finish(mascot, options.WaitUntilFinished ? Mathf.Max(fadeDuration, moving ? moveDuration : 0) : 0, callback);
		}

		public void Hide(ShowMascotOptions options, Action callback)
		{
			var mascot = options.Mascot;
			float fadeDuration = options.UseDefaultSettings ? DefaultFadeDuration : options.FadeDuration;

			if (mascot.CurrentPose != null)
			{
				mascot.Fader.Hide(mascot.CurrentPose, fadeDuration);
			}

			Finish(mascot, options.WaitUntilFinished ? fadeDuration : 0, callback);
		}

		private static void Finish(Mascot mascot, float delay, Action callback)
		{
			// An inactive mascot cannot run the wait coroutine, so its callback runs at once.
			if (delay > 0 && mascot.gameObject.activeInHierarchy)
			{
				mascot.StartCoroutine(WaitRoutine(delay, callback));
			}
			else if (callback != null)
			{
				callback();
			}
		}

		private static IEnumerator MoveRoutine(Transform mover, Vector3 target, float duration)
		{
			Vector3 start = mover.position;
			for (float time = 0; time < duration; time += Time.deltaTime)
			{
				mover.position = Vector3.Lerp(start, target, time / duration);
				yield return null;
			}

			mover.position = target;
		}

		private static IEnumerator WaitRoutine(float time, Action callback)
		{
			yield return new WaitForSeconds(time);

			if (callback != null)
			{
				callback();
			}
		}
	}
}
