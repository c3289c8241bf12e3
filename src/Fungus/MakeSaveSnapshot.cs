using UnityEngine;

using Object = UnityEngine.Object;

namespace Fungus
{
    /// <summary>
    /// Takes a save snapshot; later saves write it instead of the live state until it is cleared.
    /// </summary>
    [CommandInfo("ODL",
                 "Make Save Snapshot",
                 "Makes Save Snapshot and locks save on it")]
    [AddComponentMenu("")]
    public class MakeSaveSnapshot : Command
    {
        /// <summary>
        /// Takes the snapshot and continues straight away.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            SaveLoadManager.MakeSnapshot();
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
