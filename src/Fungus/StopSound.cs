/*
 * Stops the given clip through AudioManager and continues. A missing clip only continues. The
 * summary shows the clip's name or an error.
 */
using UnityEngine;

namespace Fungus
{
	//STOP SOUND EFFECT
	[CommandInfo("Audio",
				 "Stop Sound",
				 "Stops the currently playing sound effect.")]
	[AddComponentMenu("")]
	public class StopSound : Command 
	{
		//==============================================================================
		[Tooltip("Sound effect clip to play")]
		[SerializeField] protected AudioClip soundClip;

		//==============================================================================
		public override void OnEnter()
		{
			// An unset clip is skipped rather than passed to AudioManager.
			if (soundClip == null)
			{
				Continue();
				return;
			}
			
			AudioManager.StopSound(soundClip);
			Continue();
		}

		//==============================================================================
		public override string GetSummary()
		{
			if (soundClip == null)
			{
				return "Error: No sound clip selected";
			}
			return soundClip.name;
		}

		//==============================================================================
		public override Color GetButtonColor() 
		{
			return new Color32(242, 209, 176, 255);
		}
	}
}
