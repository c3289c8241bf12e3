// Stand-in for the Fungus flowchart library's Command: the base of every step of a block. A
// command sits on the flowchart's GameObject and is listed in a Block's CommandList.
using UnityEngine;

namespace Fungus
{
    public abstract class Command : MonoBehaviour
    {
        [SerializeField] protected int itemId = -1;
        [SerializeField] protected int indentLevel;

        /// <summary>
        /// Unique within the flowchart; saves resume by it.
        /// </summary>
        public virtual int ItemId { get { return itemId; } set { itemId = value; } }

        public virtual int IndentLevel { get { return indentLevel; } set { indentLevel = value; } }

        public virtual int CommandIndex { get; set; }

        public virtual Block ParentBlock { get; set; }

        /// <summary>
        /// Called when the block reaches this command; the block waits until it continues or stops.
        /// </summary>
        public virtual void OnEnter()
        {
        }

        public virtual void Continue()
        {
            Continue(CommandIndex + 1);
        }

        public virtual void Continue(int nextCommandIndex)
        {
            if (ParentBlock != null)
            {
                ParentBlock.JumpTo(this, nextCommandIndex);
            }
        }

        public virtual void StopParentBlock()
        {
            if (ParentBlock != null)
            {
                ParentBlock.Stop();
            }
        }

        /// <summary>
        /// Called when the block is stopped from outside while it waits on this command.
        /// </summary>
        public virtual void OnStopExecuting()
        {
        }

        public virtual void OnCommandAdded(Block parentBlock)
        {
        }

        public virtual string GetSummary()
        {
            return string.Empty;
        }

        public virtual Color GetButtonColor()
        {
            return Color.white;
        }

        /// <summary>
        /// True for a command that opens an indented block (an If), read for the indent levels.
        /// </summary>
        public virtual bool OpenBlock()
        {
            return false;
        }

        /// <summary>
        /// True for a command that closes an indented block (an Else, an End).
        /// </summary>
        public virtual bool CloseBlock()
        {
            return false;
        }

        public virtual bool HasReference(Variable variable)
        {
            return false;
        }

        /// <summary>
        /// The flowchart's name, which prefixes the string ids of the commands' localised texts.
        /// </summary>
        public virtual string GetFlowchartLocalizationId()
        {
            Flowchart flowchart = GetComponent<Flowchart>();
            return flowchart == null ? string.Empty : flowchart.name;
        }
    }
}
