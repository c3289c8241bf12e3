/*
 * A Fungus command that shows or hides a mascot at a MascotLocation. It builds a ShowMascotOptions
 * that falls back on the mascot's current pose, facing and location when those are not set. It
 * then hands the work to the location's Show or Hide, passing Continue as the callback so the
 * location decides when the block resumes. GetSummary reports configuration errors in the editor.
 */
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Narrative",
	             "Mascot",
	             "Controls a character mascot. ")]
	public class ShowMascot : ControlWithDisplay<MascotDisplayType> 
	{
		// Character to actually use.
		public Mascot mascot;
		public MascotPose pose;
		public MascotLocation location;
		public MascotHeightMark mark;
		
		[Tooltip("Direction character is facing")]
		public FacingDirection facing;
		
		[Tooltip("Move")]
		public bool move;
		
		[Tooltip("Wait until the tween has finished before executing the next command")]
		public bool waitUntilFinished;

		[Tooltip("Use Default Settings")]
		public bool useDefaultSettings = true;
		
		[Tooltip("Fade Duration")]
		public float fadeDuration = 0.5f;
		
		[Tooltip("Movement Duration")]
		public float moveDuration = 1f;
		
		public override void OnEnter()
		{
			// With no mascot there is nothing to show, so the block goes on at once.
			if (mascot == null)
			{
				Continue();
				return;
			}
			
			// With no pose, the current pose is kept. Facing falls back to the current facing only
			// when both facing and pose are unset; a new pose with facing None passes None
			// through, which GetSummary reports as an error when that pose has a facing.
			var options = new ShowMascotOptions() 
			{
				Mascot = mascot,
				Pose = pose != null ? pose : mascot.CurrentPose,
				Mark = mark,
				Facing = (facing == FacingDirection.None && pose == null) ? mascot.CurrentFacing : facing,
				UseDefaultSettings = useDefaultSettings,
				FadeDuration = fadeDuration,
				MoveDuration = moveDuration,
				Move = move,
				WaitUntilFinished = waitUntilFinished
			};

			switch (display)
			{
				case MascotDisplayType.None:
					Continue();
					break;
				
				// With no location set, the mascot reappears at its current location; one never
				// placed has none, and the block goes on. Continue is passed as the callback, so the
				// location decides when the block resumes.
				case MascotDisplayType.Show:
					if (location == null && mascot.CurrentLocation == null)
					{
						Continue();
						return;
					}
					(location == null ? mascot.CurrentLocation : location).Show(options, Continue);
					break;
				
				// Hiding needs a current location even if a location is set here. A mascot never
				// placed skips the hide, and the block continues.
				case MascotDisplayType.Hide:
					if (mascot.CurrentLocation == null)
					{
						Continue();
						return;
					}
					(location == null ? mascot.CurrentLocation : location).Hide(options, Continue);
					break;
			}
		}
		
		public override string GetSummary()
		{
			if (display == MascotDisplayType.None)
			{
				return "Error: No display selected";
			}
			
			if (mascot == null)
			{
				return "Error: No mascot selected";
			}

			// A pose that defines a facing needs an explicit facing on the command.
			if 	(pose != null && pose.facing != FacingDirection.None && facing == FacingDirection.None)
			{
				return "Error: No facing selected";
			}
			
			// For example, showing a mascot "Guide" with no pose and location "Left" gives "Show |
			// Guide | <Previous> | Left".
			return display + " | " + mascot.name + " | " + (pose == null ? "<Previous>" : pose.name) + " | " + (location == null ? "<Previous>" : location.name);
		}
		
		// Sets the default display when the command is first added to a sequence
		public override void OnCommandAdded(Block parentBlock)
		{
			display = MascotDisplayType.Show;
		}
		
		public override Color GetButtonColor() 
		{
			return new Color32(230, 200, 250, 255);
		}
	}

	/// <summary>
	/// The settings are set only inside this assembly, so locations receive them read-only.
	/// </summary>
	public class ShowMascotOptions
	{
		public FacingDirection Facing
		{ get; internal set; }
		
		public MascotHeightMark Mark
		{ get; internal set; }
		
		public Mascot Mascot
		{ get; internal set; }
		
		public MascotPose Pose
		{ get; internal set; }
		
		public bool UseDefaultSettings
		{ get; internal set; }
		
		public float FadeDuration
		{ get; internal set; }
		
		public float MoveDuration
		{ get; internal set; }
		
		public bool Move
		{ get; internal set; }
		
		public bool WaitUntilFinished
		{ get; internal set; }
	}
}
