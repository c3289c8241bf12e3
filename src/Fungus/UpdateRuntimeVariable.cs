/*
 * Writes the name of Application.platform, such as "Android" or "WindowsPlayer", into the parent
 * flowchart's string variable "runtime_platform", then continues.
 */
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Variable",
	             "Update Runtime Variable",
	             "Updates 'runtime_platform' variable by runtime platform label. (look UnityEngine.RuntimePlatform enum)")]
	[AddComponentMenu("")]
	public class UpdateRuntimeVariable : Command  
	{
		public override void OnEnter()
		{
			Flowchart flowchart = ParentBlock.GetFlowchart();
			// The variable is looked up by this exact key, so it must exist in the flowchart under
			// that name.
			flowchart.SetStringVariable("runtime_platform", Application.platform.ToString());

			Continue();
		}
		
		#region Standard Methods
		public override Color GetButtonColor() 
		{
			return new Color32(235, 191, 217, 255);
		}
		#endregion
	}
}
