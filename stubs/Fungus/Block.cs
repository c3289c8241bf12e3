// Stand-in for the Fungus flowchart library's Block: an ordered list of commands on the
// flowchart's GameObject, run one command at a time over engine frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Block : MonoBehaviour
    {
        [SerializeField] protected List<Command> commandList = new List<Command>();

        private bool _executing;
        private Command _activeCommand;
        private Command _previousActiveCommand;
        private int _jumpToCommandIndex = -1;

        /// <summary>
        /// The commands in order. Reading it sets each command's parent block, index, indent level
        /// (from OpenBlock/CloseBlock of the commands before) and item id, as the library's editor
        /// keeps them.
        /// </summary>
        public virtual List<Command> CommandList
        {
            get
            {
                int indent = 0;
                for (int i = 0; i < commandList.Count; i++)
                {
                    Command command = commandList[i];
                    if (command == null)
                    {
                        continue;
                    }
                    if (command.ItemId < 0 && GetFlowchart() != null)
                    {
                        GetFlowchart().AssignItemIds();
                    }
                    command.ParentBlock = this;
                    command.CommandIndex = i;
                    if (command.CloseBlock())
                    {
                        indent = Math.Max(0, indent - 1);
                    }
                    command.IndentLevel = indent;
                    if (command.OpenBlock())
                    {
                        indent++;
                    }
                }
                return commandList;
            }
        }

        public virtual Flowchart GetFlowchart()
        {
            return GetComponent<Flowchart>();
        }

        /// <summary>
        /// The type of the command that ran before the current one, or null for the first.
        /// </summary>
        public virtual Type GetPreviousActiveCommandType()
        {
            return _previousActiveCommand == null ? null : _previousActiveCommand.GetType();
        }

        public virtual bool IsExecuting()
        {
            return _executing;
        }

        internal bool Execute(int commandIndex)
        {
            if (_executing)
            {
                return false;
            }
            _executing = true;
            _activeCommand = null;
            _previousActiveCommand = null;
            _jumpToCommandIndex = Math.Max(0, commandIndex);
            Advance();
            return true;
        }

        /// <summary>
        /// Called by Command.Continue: only the running command moves the block on.
        /// </summary>
        internal void JumpTo(Command command, int commandIndex)
        {
            if (_executing && command == _activeCommand)
            {
                _jumpToCommandIndex = Math.Max(0, commandIndex);
            }
        }

        internal void Stop()
        {
            Command active = _activeCommand;
            _executing = false;
            _activeCommand = null;
            _jumpToCommandIndex = -1;
            if (active != null)
            {
                active.OnStopExecuting();
            }
        }

        private void Update()
        {
            // A command that continued later (from a callback or its own frames) resumes here.
            if (_executing && _jumpToCommandIndex >= 0)
            {
                Advance();
            }
        }

        // Enters commands in turn until one has not continued yet or the list ends. Null and
        // disabled commands are passed over.
        private void Advance()
        {
            List<Command> commands = CommandList;
            while (_executing && _jumpToCommandIndex >= 0)
            {
                int index = _jumpToCommandIndex;
                _jumpToCommandIndex = -1;
                while (index < commands.Count && (commands[index] == null || !commands[index].enabled))
                {
                    index++;
                }
                if (index >= commands.Count)
                {
                    _executing = false;
                    _activeCommand = null;
                    return;
                }
                if (_activeCommand != null)
                {
                    _previousActiveCommand = _activeCommand;
                }
                _activeCommand = commands[index];
                _activeCommand.OnEnter();
            }
        }
    }
}
