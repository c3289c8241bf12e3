/*
 * Conditional command that checks the status DLCManager reports for DLCNumber against Status. It
 * enters its nested block when the result of that match equals BooleanData. It holds its own copy
 * of the branching: a true result continues, and a false result scans forward at its indent level
 * for Else, End or an else-if.
 */
using UnityEngine;
using System.Linq;

namespace Fungus {
    [CommandInfo("Flow",
                 "If DLC",
                 "If the test expression is true, execute the following command block.")]
    public class IfDLC : Command
    {
        /// <summary>
        /// Passed unchanged to DLCManager.GetStatus on each evaluation.
        /// </summary>
        public int DLCNumber;
        public DLCStatus Status;
        /// <summary>
        /// When true, the status must match; when false, it must differ, as the summary's "!="
        /// shows.
        /// </summary>
        public bool BooleanData;

        public IfDLC() {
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

        /// <summary>
        /// If GetStatus returns exactly Status, the inner test is true and the result equals
        /// BooleanData; any other status gives the opposite of BooleanData.
        /// </summary>
        public bool EvaluateCondition()
        {             
            // True when a matching status is wanted and found, or a differing one is wanted and found.
            return (DLCManager.GetStatus(DLCNumber) == Status) == BooleanData;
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
                Command command = (Command)ParentBlock.CommandList[i];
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

        public override string GetSummary()
        {
            // DLCNumber 3 with BooleanData false gives "3 != " followed by the name of Status.
            return DLCNumber + (BooleanData ? " == " : " != ") + Status;
        }

        public override bool HasReference(Variable variable) { return false; }

        public override bool OpenBlock() { return true; }

        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
