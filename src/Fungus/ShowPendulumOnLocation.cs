/*
 * A Fungus command that acts on the static PendulumOnLocation.CurrentPendulum: Show applies the
 * position, speed and fog settings, Hide hides it, and None does nothing. It continues the block
 * at once in every case. The editor summary looks for pendulums under the object tagged
 * "effects_root".
 */
using System;
using System.Linq;
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Effects",
	             "Pendulum",
	             "Show Pendulum over location")]
	public class ShowPendulumOnLocation : Command  
	{
		//==============================================================================
		public EffectDisplayType Display;
		public PendulumOnLocation.PendulumPosition Position;
		public float Speed = 10;
		public bool Fog = true;
		
		//==============================================================================
		private static Transform _location;
		
		//==============================================================================
		public override void OnEnter()
		{
			PendulumOnLocation effect = PendulumOnLocation.CurrentPendulum;
			
			// Without a current pendulum the command does nothing and the block goes on.
			if (effect == null)
			{
				Continue();
				return;
			}
			
			switch (Display)
			{
				case EffectDisplayType.None:
				{
					break;
				}
				case EffectDisplayType.Show:
				{
					// The settings are rebuilt on each entry from the fields as they are at that
					// moment.
					var settings = new PendulumOnLocation.PendulumSettings { Position = Position, Speed = Speed, Fog = Fog};
					effect.Show(settings);
					break;
				}
				case EffectDisplayType.Hide:
				{
					effect.Hide();
					break;
				}
			}
			
			// Show and Hide are started but not awaited, so the block resumes while they run.
			Continue();
		}
		
		//==============================================================================
		public override string GetSummary()
		{
			// This looks the tag up every time the summary is drawn; with no object tagged
			// "effects_root" in the scene there is no pendulum either.
			GameObject root = GameObject.FindGameObjectWithTag("effects_root");
			if (root == null || root.GetComponentsInChildren<PendulumOnLocation>().Count() == 0)
			{
				return  "Error : no Pendulum";
			}
			
			string summary = Display.ToString();
			
			if (Display == EffectDisplayType.Show)
			{
				// Only Show has a position worth listing, for example "Show | " followed by the
				// position name.
				summary += " | " + Position.ToString();
			}
			
			return summary;
		}
	}
}
