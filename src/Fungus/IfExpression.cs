/*
 * Conditional command whose test is a text expression. The expression is parsed by
 * GalveLia.Play.VariableCondition and evaluated against the VariablesManager instance. A true
 * result continues into the nested block. A false result scans forward at this indent level for
 * Else, End or an else-if. ElseIfExpression derives from this class and reuses
 * EvaluateAndContinue.
 */
using UnityEngine;
using System.Linq;

namespace Fungus
{
    /// <summary>
    /// Evaluates a condition and optionally executes all of the commands in a nested conditional block.
    /// </summary>
    [CommandInfo("Flow",
                 "If Expr",
                 "If the test expression is true, execute the following command block.")]
    [AddComponentMenu("")]
    public class IfExpression : Command
    {
        [Tooltip("String expression to calculate")]
        public string expression;

        public IfExpression()
        {
        }

        public override void OnEnter()
        {
            // Without a parent block the command returns without evaluating or continuing.
            if (ParentBlock == null)
            {
                return;
            }

            EvaluateAndContinue();
        }

        public bool EvaluateCondition()
        {
            // Parse is called on every evaluation. The calculated value is then read as a bool,
            // and both steps use the same VariablesManager instance.
            return GalveLia.Play.VariableCondition.Parse(expression).Calculate(BaseManager<GalveLia.VariablesManager>.Instance).GetBoolean(BaseManager<GalveLia.VariablesManager>.Instance);
        }

        protected void EvaluateAndContinue()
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
            // At or past the end of the list there is nothing to scan, so the block stops.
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
                    // can evaluate its own expression.
                    Continue(i);
                    return;
                }
            }
            StopParentBlock();
        }

        public override string GetSummary()
        {
            return expression;
        }

        public override bool HasReference(Variable variable) { return false; }

        /// <summary>
        /// Marks the following commands as an indented block, which the indent-level matching in
        /// OnFalse relies on.
        /// </summary>
        public override bool OpenBlock() { return true; }

        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
