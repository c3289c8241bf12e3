/*
 * A Fungus command that shows or hides the static ValaharMask.CurrentMask. It passes the alpha,
 * fade, tattoo, eyes and wait settings, and hands Continue to the mask as the callback so the mask
 * decides when the block resumes. A missing mask or a display of None continues at once. The
 * summary lists the chosen options.
 */
using System;
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Effects",
		"ValaharMask",
		"Show Valahar mask")]
	public class ShowValaharMask : Command 
	{
		public EffectDisplayType Display;
		public bool WaitUntilFinished;
		
		public bool EyesEffect;
		public bool UseDefaultSettings = true;
		
		[Range(0f, 1f)]
		public float MaxAlpha = 1;
		
		public float FadeDuration = 0.5f;
		public bool Tattoo = true;
		
		
		public override void OnEnter()
		{
			ValaharMask mask = ValaharMask.CurrentMask;
			
			if (mask == null)
			{
				Continue();
				return;
			}
			
			// The options are built before the switch, so None also builds them, though it never
			// uses them.
			var maskOptions = new ValaharMask.ValaharMaskOptions
			{			
				Alpha = MaxAlpha,			
				FadeDuration = FadeDuration,	
				Tattoo = Tattoo,
				EyesEffect = EyesEffect,
				WaitUntilFinished = WaitUntilFinished
			};
			
			switch (Display)
			{
			case EffectDisplayType.None:
			{
				Continue();
				break;
			}
			case EffectDisplayType.Show:
			{
				mask.Show(maskOptions, Continue);
				break;
			}
			case EffectDisplayType.Hide:
			{
				mask.Hide(maskOptions, Continue);
				break;
			}
			}
		}
		
		public override string GetSummary()
		{
			if (ValaharMask.CurrentMask == null)
			{
				return  "Error : no Vallahar Mask";
			}
			
			
			string summary = Display.ToString();
			
			if (Display == EffectDisplayType.Show)
			{
				// For example, Show with MaxAlpha 0.5, Tattoo and WaitUntilFinished gives "Show
				// (0.5)  | Tattoo |  Wait".
				summary += " (" + MaxAlpha + ") ";
				
				if (Tattoo)
				{
					summary += " | Tattoo";
				}
				
				if (EyesEffect)
				{
					summary += " | Eyes";
				}
				
			}
			
			if  (WaitUntilFinished) 
			{
				summary += " |  Wait";
			}
			return summary;
		}
	}
}
