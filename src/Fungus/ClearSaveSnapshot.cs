using UnityEngine;

using Object = UnityEngine.Object;

namespace Fungus
{
    /// <summary>
    /// Drops the save snapshot, so later saves write the live state again.
    /// </summary>
    [CommandInfo("ODL",
                 "Clear Save Snapshot",
                 "Removes Save Snapshot and unlocks free save")]
    [AddComponentMenu("")]
    public class ClearSaveSnapshot : Command
    {
        /// <summary>
        /// Drops the snapshot and moves straight on to the next command.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            SaveLoadManager.ClearSnapshot();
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
