using UnityEngine;

using Object = UnityEngine.Object;

namespace Fungus
{
    /// <summary>
    /// Its OnEnter only calls the base and continues, so running this command has no effect on
    /// saves.
    /// </summary>
    [CommandInfo("ODL",
                 "Make Save Snapshot",
                 "Makes Save Snapshot and locks save on it")]
    [AddComponentMenu("")]
    public class MakeSaveSnapshot : Command
    {
        /// <summary>
        /// Does nothing at run time and continues straight away.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            Continue();
        }

        public override string GetSummary()
        {
            return "!SNAP!";
        }

        public override Color GetButtonColor()
        {
            return new Color32(100, 200, 100, 255);
        }
    }
}
