/*
 * Pushes an ExitConfirmLayer through LayersManager and instantiates it with true.
 */
using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Shows Exit confirm
    /// </summary>
    [CommandInfo("ODL",
                 "Show Exit Confirm",
                 "Shows Exit confirm dialog")]
    public class ShowConfirmExit : Command
    {
        [SerializeField]
        protected ButtonEvents YesEvent;
        [SerializeField]
        protected ButtonEvents NoEvent;

        public override void OnEnter()
        {
            // Continue is never called here, so the block does not advance from this command on
            // its own.
            LayersManager.Push<ExitConfirmLayer>().Instantiate(true);
        }

        public override Color GetButtonColor()
        {
            return new Color32(191, 235, 217, 255);
        }
    }
}
