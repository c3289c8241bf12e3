/*
 * Shows an in-game menu tutorial once per tutorialId. The first run marks it completed and
 * instantiates the overlay with Continue as its callback, so the block waits for the overlay.
 * Later runs continue at once.
 */
using UnityEngine;

namespace Fungus
{
	//START MENU TUTORIAL
	[CommandInfo("ODL", "Start Menu Tutorial", "Starts ingame menu tutorial.")]
	[AddComponentMenu("")]
	public class StartMenuTutorial : Command 
	{
		//==============================================================================
		[SerializeField] protected TutorialOverlay tutorialPrefab;
		
		[SerializeField] protected string tutorialId;

		//==============================================================================
		public override void OnEnter()
		{
			if(!TutorialManager.GetTutorCompleted(tutorialId))
			{
				// The id is marked before the overlay appears, so the tutorial is never shown
				// again even if it is interrupted.
				TutorialManager.SetTutorCompleted(tutorialId);
				TutorialOverlay.InstantiateTutorial(tutorialPrefab, Continue);
			}else
			{
				Continue();
			}
		}
	}
}
