/*
 * Plays an AnimatedEffect under the main camera's "EffectLocation" child and continues through the
 * effect's callback. With no location or no effect, it continues at once.
 */
using UnityEngine;

namespace Fungus
{
    [CommandInfo("Effects",
                 "AnimatedEffect",
                 "Effect with animator")]
    public class ShowAnimatedEffect : Command
    {
        public bool WaitUntilFinished;
        public float Speed = 1;
        public AnimatedEffect CurrentEffect;
        public bool UseDefaultValues;

		/// <summary>
		/// The transform is static, so one lookup is shared by every instance. The lookup runs
		/// again whenever the stored value is null.
		/// </summary>
		static Transform _location;

        public override void OnEnter()
        {
			if(_location == null)
				_location = Camera.main.transform.Find("EffectLocation");

			if(_location == null)
			{
				Debug.Log("EffectLocation not found!");
				Continue();
				return;
			}

            // With no effect set, there is nothing to play and the block goes on.
            if (CurrentEffect != null)
            {
                // Passing false to SetParent keeps the effect's local position, rotation and
                // scale, so it is placed relative to EffectLocation.
                CurrentEffect.transform.SetParent(_location, false);
                // WaitUntilFinished and Speed come from the fields; with UseDefaultValues the
                // effect's own Speed is used.
                var options = new EffectOption
                {                     
                    Alpha = 1,                     
                    FadeDuration = 0.5f,                     
                    Speed = UseDefaultValues ? CurrentEffect.Speed : Speed,
                    WaitUntilFinished = WaitUntilFinished
                };                  
                // Continue is handed to PlayEffect, so the block advances only when the effect
                // invokes it. Alpha and FadeDuration are fixed at 1 and 0.5.
                CurrentEffect.PlayEffect(options, Continue);
            }
            else
            {
                Continue();
            }
        }

        public override string GetSummary()
        {
            return CurrentEffect != null ? CurrentEffect.name : string.Empty;
        }

        public override Color GetButtonColor()
        {
            return new Color32(255, 200, 100, 255);
        }
    }
}
