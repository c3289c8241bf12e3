/*
 * Runs an effect through an Animator. PlayEffect stores the callback, sets the playback speed and
 * fires the "play" trigger. The callback either runs at once or runs later when an animation event
 * calls OnEffectEnded. Enabled instances are kept in the static Effects list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Fungus
{
	[RequireComponent(typeof(Animator))]
	[ExecuteInEditMode]
	public class AnimatedEffect : Effect 
	{
		public static List<AnimatedEffect> Effects = new List<AnimatedEffect>();
		private Animator _animator;
		
		protected override void Awake()
		{
			base.Awake();
			_animator = GetComponent<Animator>();
		}

		public override void PlayEffect(EffectOption options, Action callback)
		{
			_callback = callback;

			// The callback runs immediately, before the trigger fires, when the caller does not
			// wait or when no clip has an OnEffectEnded event that could ever call it back.
			if (!options.WaitUntilFinished || !CallbackExist())
			{
				OnEffectEnded();
			}

			_animator.speed = options.Speed;
			_animator.SetTrigger("play");
		}
		
		/// <summary>
		/// Scans every clip in the controller for an event whose function name is exactly
		/// "OnEffectEnded".
		/// </summary>
		private bool CallbackExist()
		{
			if (_animator != null && _animator.runtimeAnimatorController.animationClips != null)
			{
				foreach (var clip in _animator.runtimeAnimatorController.animationClips)
				{
					if (clip.events != null)
					{
						foreach (var e in clip.events)
						{
							if (e.functionName == "OnEffectEnded")
							{
								return true;
							}
						}
					}
				}
			}
			
			return false;
		}

	  protected void OnEnable()
	  {
	      // The Contains check keeps an instance from being listed twice across repeated enables.
	      if (!Effects.Contains(this))
	      {
	          Effects.Add(this);
	      }
	  }

	  protected void OnDisable()
	  {
	      Effects.Remove(this);
	  }
	}
}
