/*
 * Show always fades the mask in and fades the tattoo and eyes in only when the options ask for
 * them, while Hide fades all three out. Both pass the same options to every part and then hand the
 * callback to Finish, which either waits FadeDuration on a coroutine or calls it at once.
 * CurrentMask holds the most recently awoken mask.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Fungus
{
	/// <summary>
	/// The Valahar mask over the screen, with its tattoo and glowing eyes. The parts are siblings of
	/// the mask, not its children, so the mask's alpha does not override theirs.
	/// </summary>
	public class ValaharMask : MonoBehaviour
	{
		public class ValaharMaskOptions
		{
			public float Alpha
			{ get; set; }

			public float FadeDuration
			{ get; set; }

			public bool Tattoo
			{ get; set; }

			public bool EyesEffect
			{ get; set; }

			public bool WaitUntilFinished
			{ get; set; }
		}

		public static ValaharMask CurrentMask
		{ get; private set; }

		public AlphaModifier Mask;
		public AlphaModifier TattooPart;
		public AlphaModifier EyesPart;

		private AlphaManager _alphaManager;

		private void Awake()
		{
			CurrentMask = this;
			_alphaManager = new AlphaManager(this);
		}

		private void OnDestroy()
		{
			// The static is cleared only while it still points here, so destroying an older mask
			// does not clear a newer one that has since awoken.
			if (CurrentMask == this)
			{
				CurrentMask = null;
			}
		}

		public void Show(ValaharMaskOptions options, Action callback)
		{
			Fade(Mask, true, options);
			Fade(TattooPart, options.Tattoo, options);
			Fade(EyesPart, options.EyesEffect, options);
			Finish(options, callback);
		}

		public void Hide(ValaharMaskOptions options, Action callback)
		{
			Fade(Mask, false, options);
			Fade(TattooPart, false, options);
			Fade(EyesPart, false, options);
			Finish(options, callback);
		}

		private void Fade(AlphaModifier part, bool show, ValaharMaskOptions options)
		{
			if (part == null)
			{
				return;
			}

			if (show)
			{
				_alphaManager.Show(part, options.FadeDuration, options.Alpha);
			}
			else
			{
				_alphaManager.Hide(part, options.FadeDuration);
			}
		}

		private void Finish(ValaharMaskOptions options, Action callback)
		{
			// Coroutines cannot start on an inactive object, so in that case the callback runs at
			// once, before the fades end. It also runs at once when no wait is asked for or the
			// duration is zero.
			if (options.WaitUntilFinished && options.FadeDuration > 0 && gameObject.activeInHierarchy)
			{
				StartCoroutine(WaitRoutine(options.FadeDuration, callback));
			}
			else if (callback != null)
			{
				callback();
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
