/*
 * Sets ClickEnabled on every non-null Clickable2D in the array to the value of activeState, then
 * continues.
 */
using UnityEngine;

namespace Fungus
{
    [CommandInfo("Sprite",
                 "Set Clickable 2D List",
                 "Sets a Clickable2D components to be clickable / non-clickable.")]
    public class SetClickable2DList : Command
    {
        [Tooltip("Reference to Clickable2D component on a gameobject")]
        [SerializeField]
        protected Clickable2D [] targetClickable2D;

        [Tooltip("Set to true to enable the component")]
        [SerializeField]
        protected BooleanData activeState;

        public SetClickable2DList()
        {
        }

        public override void OnEnter()
        {
            // Null entries are skipped, so the remaining components are still updated.
            foreach (var t in targetClickable2D)
            {
                if (t != null)
                {
                    t.ClickEnabled = activeState.Value;
                }
            }

            Continue();
        }

        public override string GetSummary()
        {
            // Only a null array is flagged here. An empty array or null entries still produce the
            // normal summary.
            if (targetClickable2D == null)
            {
                return "Error: No Clickable2D component selected";
            }

            return "clickable  = " + activeState.GetDescription();
        }

        public override Color GetButtonColor()
        {
            return new Color32(235, 191, 217, 255);
        }
    }
}
