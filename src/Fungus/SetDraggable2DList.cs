/*
 * Sets DragEnabled on every non-null Draggable2D in the array to the value of activeState, then
 * continues.
 */
using UnityEngine;

namespace Fungus
{
    [CommandInfo("Sprite",
                 "Set Draggable 2D List",
                 "Sets a Draggable2D components to be draggable / non-draggable.")]
    [AddComponentMenu("")]
    public class SetDraggable2DList : Command
    {
        [Tooltip("Reference to Draggable2D component on a gameobject")]
        [SerializeField]
        protected Draggable2D[] targetDraggable2D;

        [Tooltip("Set to true to enable the component")]
        [SerializeField]
        protected BooleanData activeState;

        public override void OnEnter()
        {
            // Null entries are skipped, so the remaining components are still updated.
            foreach (var t in targetDraggable2D)
            {
                if (t != null)
                {
                    t.DragEnabled = activeState.Value;
                }
            }

            Continue();
        }

        public override string GetSummary()
        {
            // Only a null array is flagged here. An empty array or null entries still produce the
            // normal summary.
            if (targetDraggable2D == null)
            {
                return "Error: No Draggable2D components selected";
            }

            return "draggable = " + activeState.GetDescription();
        }

        public override Color GetButtonColor()
        {
            return new Color32(235, 191, 217, 255);
        }
    }
}
