// Stand-in for the Fungus flowchart library's If, as the game modified it: it tests a boolean
// variable and keeps the lists of the game's if-type and else-if-type commands.
using System;
using System.Collections.Generic;
using UnityEngine;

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
            typeof(If), typeof(ElseIf), typeof(IfRuntime), typeof(ElseIfRuntime), typeof(IfBuild), typeof(IfExpression), typeof(ElseIfExpression)
        };

        /// <summary>
        /// The else-if commands, which a failed if-type command jumps onto.
        /// </summary>
        public static readonly List<Type> ElseIfCommands = new List<Type>
        {
            typeof(ElseIf), typeof(ElseIfRuntime), typeof(ElseIfExpression)
        };

        [SerializeField] protected BooleanVariable variable;
        [SerializeField] protected BooleanData booleanData;

        public override void OnEnter()
        {
            if (ParentBlock != null)
            {
                EvaluateAndContinue();
            }
        }

        /// <summary>
        /// Runs the nested commands when the variable compares true, else jumps to the next Else,
        /// End or else-if at this indent, and stops the block when there is none.
        /// </summary>
        protected void EvaluateAndContinue()
        {
            if (variable != null && variable.Evaluate(compareOperator, booleanData.Value))
            {
                Continue();
                return;
            }
            List<Command> commands = ParentBlock.CommandList;
            for (int i = CommandIndex + 1; i < commands.Count; i++)
            {
                Command command = commands[i];
                if (command == null || !command.enabled || command.IndentLevel != indentLevel)
                {
                    continue;
                }
                Type type = command.GetType();
                if (type == typeof(Else) || type == typeof(End))
                {
                    Continue(i + 1);
                    return;
                }
                if (ElseIfCommands.Contains(type))
                {
                    Continue(i);
                    return;
                }
            }
            StopParentBlock();
        }
    }

    [CommandInfo("Flow", "Else If", "Marks the start of a command block to be executed when the preceding If statement is False and the test expression is true.")]
    public class ElseIf : If
    {
        /// <summary>
        /// Entered from a failed if-type command it tests its own condition; reached after a branch
        /// that ran, it jumps past the End at its indent.
        /// </summary>
        public override void OnEnter()
        {
            if (IfCommands.Contains(ParentBlock.GetPreviousActiveCommandType()))
            {
                EvaluateAndContinue();
                return;
            }
            Else.JumpPastEnd(this);
        }

        public override bool CloseBlock()
        {
            return true;
        }
    }
}
