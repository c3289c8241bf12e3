/*
 * Fungus conditional that opens its nested block when every variable in the array compares true
 * against booleanData under the inherited compareOperator. A true result continues into the block.
 * A false result scans forward at the same indent level, jumping past the matching Else or End or
 * onto the next else-if. The summary joins the variable keys with "&&".
 */
using UnityEngine;
using System.Linq;

namespace Fungus
{
    /// <summary>
    /// Evaluates a condition and optionally executes all of the commands in a nested conditional block.
    /// </summary>
    [CommandInfo("Flow",
                 "If And",
                 "If the test expressions is true, execute the following command block.")]
    [AddComponentMenu("")]
    public class IfAnd : Condition
    {
        [Tooltip("Variable to use in expression")]
        [VariableProperty(typeof(BooleanVariable))]
        [SerializeField]
        protected BooleanVariable[] variables;

        [Tooltip("Boolean value to compare against")]
        [SerializeField]
        protected BooleanData booleanData;

        public IfAnd()
        {
        }

        protected virtual void EvaluateAndContinue()
        {
            if (EvaluateCondition())
            {
                OnTrue();
            }
            else
            {
                OnFalse();
            }
        }

        protected virtual void OnTrue()
        {
            Continue();
        }

        protected virtual void OnFalse()
        {
            // Same skip logic as CustomConditionBase: every If.ElseIfCommands type counts as an
            // else-if target.
            if (CommandIndex >= ParentBlock.CommandList.Count)
            {
                StopParentBlock();
                return;
            }

            for (int i = CommandIndex + 1; i < ParentBlock.CommandList.Count; i++)
            {
                Command command = ParentBlock.CommandList[i];
                if (command == null)
                    continue;

                if (command.enabled == false)
                    continue;

                if (command.GetType() == typeof(Comment) || command.GetType() == typeof(Label))
                    continue;

                // Only commands at this command's indent level count, so Else and End commands of
                // nested blocks are passed over.
                if ((command.IndentLevel != indentLevel))
                    continue;

                System.Type commandType = command.GetType();
                if (commandType == typeof(Else) || commandType == typeof(End))
                {
                    if (i >= ParentBlock.CommandList.Count - 1)
                    {
                        StopParentBlock();
                    }
                    else
                    {
                        // For an Else, resuming after it runs the else body; for an End, it
                        // resumes after the whole block.
                        Continue(command.CommandIndex + 1);
                        return;
                    }
                }
                else if (If.ElseIfCommands.Contains(commandType))
                {
                    // Control lands on the else-if command itself, so its OnEnter runs next and
                    // can test its own condition.
                    Continue(i);
                    return;
                }
            }
            StopParentBlock();
        }

        /// <summary>
        /// A null or empty array gives false. Otherwise the loop stops at the first null or failing
        /// variable. For example, with an equality operator and booleanData true, variables a=true
        /// and b=false give false at b.
        /// </summary>
        protected virtual bool EvaluateCondition()
        {

            bool ret = true;

            if (variables == null || variables.Length <= 0)
                return false;

            foreach (var v in variables)
            {
                if (v == null || !v.Evaluate(compareOperator, booleanData.Value))
                {
                    ret = false;
                    break;
                };
            }
            return ret;
        }

        /// <summary>
        /// With no parent block the method returns without continuing. A null array continues
        /// straight into the nested block without evaluating. An empty array evaluates to false and
        /// takes the OnFalse path.
        /// </summary>
        public override void OnEnter()
        {
            if (ParentBlock == null)
            {
                return;
            }

            if (variables == null)
            {
                Continue();
                return;
            }

            EvaluateAndContinue();
        }

        public override string GetSummary()
        {
            if (variables == null || variables.Length <= 0)
            {
                return "Error: No variable selected";
            }

            var str = string.Empty;
            foreach (var v in variables)
            {
                if( v != null )
                    str += v.Key + " && ";
                else
                    str += "null" + " && ";
            }
            // The loop adds a separator after every key, so the last one is trimmed. For example,
            // keys a and b build "a && b && ", which becomes "a && b" before the operator and
            // value are appended.
            str = str.Remove(str.Length - " && ".Length);

            str += Condition.GetOperatorDescription(compareOperator) + " ";
            str += booleanData.GetDescription();

            return str;
        }

        public override bool OpenBlock() { return true; }

        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
