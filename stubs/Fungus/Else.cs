// Stand-in for the Fungus flowchart library's Else and End: the flow commands that close an
// if-type command's nested block.
using System.Collections.Generic;

namespace Fungus
{
    [CommandInfo("Flow", "Else", "Marks the start of a command block to be executed when the preceding If statement is False.")]
    public class Else : Command
    {
        /// <summary>
        /// Reached when the branch above ran: the else branch is skipped.
        /// </summary>
        public override void OnEnter()
        {
            JumpPastEnd(this);
        }

        public override bool OpenBlock()
        {
            return true;
        }

        public override bool CloseBlock()
        {
            return true;
        }

        // Continues after the first End at the command's indent; with none the block stops.
        internal static void JumpPastEnd(Command command)
        {
            List<Command> commands = command.ParentBlock.CommandList;
            for (int i = command.CommandIndex + 1; i < commands.Count; i++)
            {
                if (commands[i] is End && commands[i].IndentLevel == command.IndentLevel)
                {
                    command.Continue(i + 1);
                    return;
                }
            }
            command.StopParentBlock();
        }
    }

    [CommandInfo("Flow", "End", "Marks the end of a conditional block.")]
    public class End : Command
    {
        public override void OnEnter()
        {
            Continue();
        }

        public override bool CloseBlock()
        {
            return true;
        }
    }
}
