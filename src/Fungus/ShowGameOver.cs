/*
 * A Fungus command that shows an ending screen. For the Alternative ending it pushes
 * AlternativeEndingLayer with the restart events and the localizable text. Any other ending type
 * pushes GameOverLayer with only the restart events. The block continues at once, and the text is
 * exposed for localization.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Fungus
{
	// //SHOW GAMEOVER STATE LAYER
	[CommandInfo("UILayer",
		"Show GameOver",
		"Shows gameover layer")]
	public class ShowGameOver : Command , ILocalizable
	{
		public EndingType EndingType;
		public ButtonEvents RestartEvents;
		[TextArea(5,10)]
		[SerializeField] protected string _text = string.Empty;
		[SerializeField] protected string _description = string.Empty;
		
		public override void OnEnter()
		{
			// Only the alternative ending receives _text; the standard game-over layer gets no
			// text at all.
			if(EndingType == EndingType.Alternative)
			{
				LayersManager.Push<AlternativeEndingLayer>().
					Initialize(RestartEvents, _text);
			}else
			{
				LayersManager.Push<GameOverLayer>().
					Initialize(RestartEvents);
			}

			// The block continues right after the layer is pushed, without waiting for a restart.
			Continue();
		}
		
		public override Color GetButtonColor() 
		{
			return new Color32(191, 235, 217, 255);
		}
		
		#region ILocalizable implementation
		
		public string GetStandardText()
		{
			return _text;
		}
		
		public void SetStandardText(string standardText)
		{
			_text = standardText;
		}
		
		public string GetDescription()
		{
			return _description;
		}
		
		/// <summary>
		/// For example, description "Bad" on an object named "Cmd" gives "GAMEOVER.Bad.Cmd".
		/// Renaming the object changes the id.
		/// </summary>
		public string GetStringId()
		{
			// String format : GAMEOVER.[Description].[GameObject name]
			return "GAMEOVER." + _description + "." + gameObject.name;
		}
		#endregion
	}
}
