/*
 * Conditional command that enters its nested block only when the serialized build type equals
 * BuildSettings.CurrentBuild. A false result uses CustomConditionBase's forward scan to reach the
 * matching Else, End or else-if.
 */
using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Evaluates a condition and optionally executes all of the commands in a nested conditional block.
    /// </summary>
    [CommandInfo("Flow",
                 "If Build",
                 "If the build is selected, execute the following command block.")]
    [AddComponentMenu("")]
    public class IfBuild : CustomConditionBase
    {
        [Tooltip("String expression to calculate")]
        [SerializeField]
        private BuildType _build;

        public IfBuild()
        {
        }

        public override void OnEnter()
        {
            // Without a parent block the command returns without evaluating or continuing, since
            // the false path needs the block's command list.
            if (ParentBlock == null)
            {
                return;
            }

            EvaluateAndContinue();
        }

        public override bool EvaluateCondition()
        {
            // Compared fresh on every entry.
            return _build == BuildSettings.CurrentBuild;
        }

        public override string GetSummary()
        {
            return _build.ToString();
        }

        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
