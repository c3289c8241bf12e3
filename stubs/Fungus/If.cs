// Stand-in for the Fungus flowchart library's If, as the game modified it: the lists of the game's
// if-type and else-if-type commands, which those commands read. Nothing here puts a library If or
// ElseIf in a block (the game's own if-commands do the branching), so they run nothing themselves.
using System;
using System.Collections.Generic;

namespace Fungus
{
    [CommandInfo("Flow", "If", "If the test expression is true, execute the following command block.")]
    public class If : Condition
    {
        /// <summary>
        /// Every if-type command: an else-if entered right after one of these tests its condition.
        /// </summary>
        public static readonly List<Type> IfCommands = new List<Type>
        {
            typeof(If), typeof(ElseIf), typeof(IfRuntime), typeof(ElseIfRuntime), typeof(IfBuild), typeof(IfExpression), typeof(ElseIfExpression),
            typeof(IfDLC), typeof(IfAnd)
        };

        /// <summary>
        /// The else-if commands, which a failed if-type command jumps onto.
        /// </summary>
        public static readonly List<Type> ElseIfCommands = new List<Type>
        {
            typeof(ElseIf), typeof(ElseIfRuntime), typeof(ElseIfExpression)
        };
    }

    [CommandInfo("Flow", "Else If", "Marks the start of a command block to be executed when the preceding If statement is False and the test expression is true.")]
    public class ElseIf : If
    {
    }
}
