/*
 * EffectOption carries the fade, speed and wait settings passed to effects. Effect is an
 * AlphaModifier that fades in and out through an AlphaManager. Show and Hide fade only when
 * visibility actually needs to change. They then run the callback either at once or after
 * FadeDuration. Update keeps the object scaled uniformly to the current parallax scale.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Fungus
{
	public class EffectOption
	{
		public float Alpha
		{ get; set; }
		
		public float FadeDuration
		{ get; set; }
		
		public float Speed
		{ get; set; }
		
		public bool WaitUntilFinished
		{ get; set; }
	}
	
	public class Effect : AlphaModifier
	{
		public float Speed = 1;
		public bool ShowOnEnable = false;
		public bool ParallaxScale = true;
		public bool WaitUntilFinished = false;
		protected Action _callback = null;
		protected AlphaManager _alphaManager = null;

		#region Unity

		protected override void Awake()
		{
			base.Awake();
			_alphaManager = new AlphaManager(this);
		}
		
		#endregion
		
		public virtual void Show(EffectOption options, System.Action callback)
		{
			// An effect that is already visible is not faded again, and its callback runs
			// immediately.
			if (!this.IsVisible())
			{
				_alphaManager.Show(this, options.FadeDuration, options.Alpha);
				
				if (options.WaitUntilFinished)
				{
					// WaitForSeconds uses scaled time, so a slowed or paused Time.timeScale delays
					// the callback.
					StartCoroutine(this.WaitRoutine(options.FadeDuration, callback));
					return;
				}
			}
			
			if (callback != null)
			{
				callback();
			}
		}

		public virtual void Hide(EffectOption options, System.Action callback)
		{
			if (this.IsVisible())
			{
				_alphaManager.Hide(this, options.FadeDuration);
				
				if (options.WaitUntilFinished)
				{
					StartCoroutine(this.WaitRoutine(options.FadeDuration, callback));
					return;
				}
			}
			
			if (callback != null)
			{
				callback();
			}
		}

		public virtual void PlayEffect(EffectOption options, Action callback)
		{
			OnEffectEnded();
		}

		public bool IsVisible()
		{
			// Visibility means a non-zero product: Alpha 1 with AlphaMaster 0 counts as hidden.
			return Alpha * AlphaMaster > 0;
		}
		
		protected void Update()
		{
			if (ParallaxScale)
			{
				float scale = GraphicsManager.ParallaxScale;
				// This overwrites any other local scale every frame while ParallaxScale is set.
				transform.localScale = new Vector3(scale, scale, scale);
			}
		}

		/// <summary>
		/// This is public and keeps this exact name because AnimatedEffect looks for animation
		/// events that call "OnEffectEnded" by name.
		/// </summary>
		public void OnEffectEnded ()
		{
			if (_callback != null)
			{
				_callback();
			}
		}

		private IEnumerator WaitRoutine(float time, Action callback)
		{
			yield return new WaitForSeconds(time);
			
			if (callback != null)
			{
				callback();
			}
		}
	}
}
