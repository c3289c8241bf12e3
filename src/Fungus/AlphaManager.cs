using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
	/// <summary>
	/// Fades AlphaModifiers over engine frames on its owner's coroutines. A new fade of a target
	/// replaces the one still running on it.
	/// </summary>
	public class AlphaManager
	{
		private readonly MonoBehaviour _owner;
		private readonly Dictionary<AlphaModifier, Coroutine> _fades = new Dictionary<AlphaModifier, Coroutine>();

		public AlphaManager(MonoBehaviour owner)
		{
			_owner = owner;
		}

		public void Show(AlphaModifier target, float duration, float alpha)
		{
			Fade(target, duration, alpha);
		}

		public void Hide(AlphaModifier target, float duration)
		{
			Fade(target, duration, 0);
		}

		private void Fade(AlphaModifier target, float duration, float alpha)
		{
			Coroutine running;
			if (_fades.TryGetValue(target, out running))
			{
				_fades.Remove(target);
				if (_owner != null)
				{
					_owner.StopCoroutine(running);
				}
			}

			// Without time to fade, or without an active owner to run it, the alpha is set at once.
			if (duration <= 0 || _owner == null || !_owner.gameObject.activeInHierarchy)
			{
				target.Alpha = alpha;
				return;
			}

			_fades[target] = _owner.StartCoroutine(FadeRoutine(target, duration, alpha));
		}

		private IEnumerator FadeRoutine(AlphaModifier target, float duration, float alpha)
		{
			float start = target.Alpha;
			for (float time = 0; time < duration; time += Time.deltaTime)
			{
				target.Alpha = Mathf.Lerp(start, alpha, time / duration);
				yield return null;
			}

			target.Alpha = alpha;
			_fades.Remove(target);
		}
	}
}
