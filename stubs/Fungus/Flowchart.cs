// Stand-in for the Fungus flowchart library's Flowchart: the component that holds the blocks
// (Block components on its GameObject), the variables and the commands, and runs blocks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour
    {
        private static readonly List<Flowchart> _cachedFlowcharts = new List<Flowchart>();

        [SerializeField] protected List<Variable> variables = new List<Variable>();

        /// <summary>
        /// Every live flowchart; destroyed ones are dropped on reading.
        /// </summary>
        public static List<Flowchart> CachedFlowcharts
        {
            get
            {
                _cachedFlowcharts.RemoveAll(f => f == null);
                return _cachedFlowcharts;
            }
        }

        public virtual List<Variable> Variables { get { return variables; } }

        protected virtual void Awake()
        {
            if (!_cachedFlowcharts.Contains(this))
            {
                _cachedFlowcharts.Add(this);
            }
        }

        protected virtual void OnDestroy()
        {
            _cachedFlowcharts.Remove(this);
        }

        /// <summary>
        /// Starts the block of every MessageReceived handler that waits for this message.
        /// </summary>
        public static void BroadcastFungusMessage(string message)
        {
            foreach (MessageReceived handler in FindObjectsOfType<MessageReceived>())
            {
                handler.OnSendFungusMessage(message);
            }
        }

        /// <summary>
        /// Runs the block from the command at commandIndex. A block already running is not started
        /// again.
        /// </summary>
        public virtual bool ExecuteBlock(Block block, int commandIndex = 0)
        {
            if (block == null)
            {
                Debug.LogError("Block must not be null");
                return false;
            }
            if (!block.Execute(commandIndex))
            {
                Debug.LogWarning("Block " + block.name + " is already executing");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops every running block; the command each one waits on gets OnStopExecuting.
        /// </summary>
        public virtual void StopAllBlocks()
        {
            foreach (Block block in GetComponents<Block>())
            {
                if (block.IsExecuting())
                {
                    block.Stop();
                }
            }
        }

        public virtual void SetStringVariable(string key, string value)
        {
            foreach (Variable variable in variables)
            {
                StringVariable stringVariable = variable as StringVariable;
                if (stringVariable != null && stringVariable.Key == key)
                {
                    stringVariable.Value = value;
                    return;
                }
            }
            Debug.LogWarning("String variable " + key + " not found.");
        }

        /// <summary>
        /// Gives every command on this GameObject that has no item id yet the next free one, in
        /// component order, so the same scene built again gets the same ids.
        /// </summary>
        internal void AssignItemIds()
        {
            Command[] commands = GetComponents<Command>();
            int next = 0;
            foreach (Command command in commands)
            {
                next = Math.Max(next, command.ItemId + 1);
            }
            foreach (Command command in commands)
            {
                if (command.ItemId < 0)
                {
                    command.ItemId = next++;
                }
            }
        }
    }
}
