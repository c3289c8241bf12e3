using UnityEngine;

using Object = UnityEngine.Object;

namespace Fungus
{
    /// <summary>
    /// Its OnEnter only calls the base and continues, so running this command has no effect on
    /// saves.
    /// </summary>
    [CommandInfo("ODL",
                 "Clear Save Snapshot",
                 "Removes Save Snapshot and unlocks free save")]
    [AddComponentMenu("")]
    public class ClearSaveSnapshot : Command
    {
        /// <summary>
        /// Does nothing at run time and moves straight on to the next command.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            Continue();
        }

        public override string GetSummary()
        {
            return "~snap~";
        }

        public override Color GetButtonColor()
        {
            return new Color32(100, 200, 100, 255);
        }
    }
}
