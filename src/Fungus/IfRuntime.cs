/*
 * Conditional command that enters its nested block only when Application.platform equals the
 * serialized RuntimePlatform. A false result uses CustomConditionBase's forward scan.
 * ElseIfRuntime derives from this class.
 */
using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Evaluates a condition and optionally executes all of the commands in a nested conditional block.
    /// </summary>
    [CommandInfo("Flow",
                 "If Runtime",
                 "If the runtime is selected, execute the following command block.")]
    [AddComponentMenu("")]
    public class IfRuntime : CustomConditionBase
    {
        [Tooltip("String expression to calculate")]
        [SerializeField]
        private RuntimePlatform _runtime;

        public IfRuntime()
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
            return Application.platform == _runtime;
        }

        public override string GetSummary()
        {
            return _runtime.ToString();
        }

        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
