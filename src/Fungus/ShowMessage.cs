/*
 * A Fungus command that pushes a MessageLayer with a header, content, icon and button settings. A
 * tutorial mark makes it show only once ever. waitForClick decides whether Continue goes to the
 * layer as its callback or is called at once. Continue is overridden to stop every SayDialog first
 * when hideSayDialogsWhenDone is set. For localization, header and content travel as one string
 * joined by a vertical bar.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Fungus
{
	[CommandInfo("ODL", "Show Message", "Shows message layer with settings and custom events.")]
	[AddComponentMenu("")]
	public class ShowMessage : Command , ILocalizable
	{
		//==============================================================================
		[SerializeField] protected string header;
		[TextArea(5,10)]
		[SerializeField] protected string content;
		[SerializeField] protected string description;
		[SerializeField] protected string tutorialMark;
		[SerializeField] protected Sprite icon;
		[SerializeField] protected bool flipIcon;
		[SerializeField] protected ButtonSetting[] buttonSettings;
		[Tooltip("Wait for player to click before continuing.")]
		[SerializeField] protected bool waitForClick;
		
		//==============================================================================
		[SerializeField] protected bool hideSayDialogsWhenDone;

		//==============================================================================
		[System.Serializable]
		public class ButtonSetting
		{
			/// <summary>
			/// Each entry becomes one button on the message layer: its text id, a UnityEvent and a
			/// Fungus message.
			/// </summary>
			public string TextId;
			public UnityEvent Event;
			public string FungusMessage;
		}
		
		//==============================================================================
		public override void OnEnter()
		{
			// A message whose tutorial mark is already completed is skipped entirely.
			if (!string.IsNullOrEmpty(tutorialMark) && TutorialManager.GetTutorCompleted(tutorialMark))
			{
				Continue(); return;
			}

			if (!string.IsNullOrEmpty(tutorialMark))
			{
				// The mark is recorded before the layer appears, so the message counts as seen
				// even if it is never dismissed.
				TutorialManager.SetTutorCompleted(tutorialMark);
			}


			if (waitForClick)
			{
				// Passing Continue to the layer makes the block wait until the player clicks.
				LayersManager.Push<MessageLayer>().
					Initialize(header, content, icon, flipIcon, buttonSettings, Continue, true);
			}else
			{
				// With no callback, the layer stays up while the block moves on immediately.
				LayersManager.Push<MessageLayer>().
					Initialize(header, content, icon, flipIcon, buttonSettings, null, true);
				Continue();
			}
			
		}
		
		//==============================================================================
		// Need to override the default continue to hide the standard dialog
		public override void Continue()
		{
			// Every SayDialog in the scene is stopped, not only those of this flowchart. This
			// happens on both the immediate path and the click path.
			if (hideSayDialogsWhenDone)
			{
				SayDialog[] sayDialogs = GameObject.FindObjectsOfType<SayDialog>();
				for (int i = 0; i < sayDialogs.Length; i++)
				{
					sayDialogs[i].Stop();
				}
			}
			
			base.Continue();
		}
		
		//==============================================================================
		public override string GetSummary()
		{
			if (content == string.Empty)
			{
				return "Error: no content";
			}
			
			if (buttonSettings == null || buttonSettings.Length == 0)
			{
				return "Error: no buttons";
			}

			return header;
		}

		//==============================================================================
		public override Color GetButtonColor() 
		{
			return new Color32(191, 235, 217, 255);
		}
		
		//==============================================================================
		#region ILocalizable implementation
		
		//==============================================================================
		public string GetStandardText()
		{
			// For example, header "Hint" and content "Tap here" give "Hint|Tap here".
			return string.Format("{0}|{1}", header, content);
		}
		
		//==============================================================================
		public void SetStandardText(string standardText)
		{
			// Splitting on the bar character means any further parts are dropped, and a string
			// without a bar leaves both fields unchanged.
			string[] texts = standardText.Split("|"[0]);
			if (texts.Length > 1)
			{
				header = texts[0];
				content = texts[1];
			}
		}
		
		//==============================================================================
		public string GetDescription()
		{
			return description;
		}
		
		//==============================================================================
		public string GetStringId()
		{
			//String format: SHOW_MESSAGE.[sentence id].[command id]
			return string.Format("SHOW_MESSAGE.{0}.{1}", GetFlowchartLocalizationId(), itemId);
		}
		
		#endregion

	}
}
