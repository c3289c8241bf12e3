/*
 * Else-if form of IfRuntime. If the previous active command type reported by the parent block is
 * one of If.IfCommands, this command tests its own platform through the inherited
 * EvaluateAndContinue. Otherwise it is treated as reached by falling through a branch that already
 * ran, so it skips to the command after the End at its indent level. If no such End exists, it
 * stops the block.
 */
using UnityEngine;
using System.Linq;

namespace Fungus
{
    /// <summary>
    /// Evaluates a condition and optionally executes all of the commands in a nested conditional block.
    /// </summary>
    [CommandInfo("Flow",
                 "Else If Runtime",
                 "If the runtime is selected, execute the following command block.")]
    [AddComponentMenu("")]
    public class ElseIfRuntime : IfRuntime
    {
        public ElseIfRuntime()
        {
        }

        public override void OnEnter()
        {
            System.Type prevCommandType = ParentBlock.GetPreviousActiveCommandType();

            if (If.IfCommands.Contains(prevCommandType))
            {
                EvaluateAndContinue();
                return;
            }

            // As the last command in the list there is no End after it to jump past, so the block
            // stops.
            if (CommandIndex >= ParentBlock.CommandList.Count - 1)
            {
                StopParentBlock();
                return;
            }
            int currentIndentLevel = indentLevel;

            for (int i = CommandIndex + 1; i < ParentBlock.CommandList.Count; ++i)
            {

                Command nextCommand = ParentBlock.CommandList[i];
                // Only the End at this command's own indent level closes the chain; Ends of nested
                // blocks are passed over.
                if (nextCommand.IndentLevel != currentIndentLevel)
                {
                    continue;
                }

                System.Type commandType = nextCommand.GetType();
                if (commandType == typeof(End))
                {
                    // Resumes after the End, so no later else-if or else branch in the chain runs.
                    Continue(nextCommand.CommandIndex + 1);
                    return;
                }
            }
            StopParentBlock();
        }

        public override bool OpenBlock()
        {
            return true;
        }

        public override bool CloseBlock()
        {
            return true;
        }

        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
