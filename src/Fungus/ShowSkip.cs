/*
 * A Fungus command that pushes a SkipLayer with the button events and position when Display is
 * Show, and pops SkipLayer for every other value. It always continues at once. Its summary is the
 * display value, plus the button position when showing.
 */
using UnityEngine;

namespace Fungus
{
	//SHOW SKIP BUTTON
	[CommandInfo("ODL", "Show Skip Button", "Shows Button")]
	public class ShowSkip : Command  
	{
		//==============================================================================
		[SerializeField] protected SkipMessageDisplayType Display;
		public SkipLayer.SkipButtonPosition ButtonPosition;
		
		//==============================================================================
		[SerializeField] protected ButtonEvents Event;
		
		//==============================================================================
		public override void OnEnter()
		{
			if (Display == SkipMessageDisplayType.Show)
			{	
				LayersManager.Push<SkipLayer>().
					Initialize(Event, ButtonPosition);
			}else
			{					
				// Every value other than Show removes the skip layer.
				LayersManager.Pop<SkipLayer>();
			}
			
			Continue();
		}
		
		//==============================================================================
		public override string GetSummary()
		{
			// For example, showing gives "Show | " followed by the position name, and any other
			// value gives only its name.
			return Display.ToString() + (Display == SkipMessageDisplayType.Show ? " | " + ButtonPosition.ToString() : string.Empty);
		}
		
		//==============================================================================
		public override Color GetButtonColor() 
		{
			return new Color32(191, 235, 217, 255);
		}
	}
}
