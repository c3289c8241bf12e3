// Stand-in for the Fungus flowchart library's EventHandler, the base of a component that starts
// its block when its event happens, and MessageReceived, the handler of a Fungus message.
using UnityEngine;

namespace Fungus
{
    public class EventHandler : MonoBehaviour
    {
        [HideInInspector]
        [SerializeField] protected Block parentBlock;

        public virtual Block ParentBlock { get { return parentBlock; } set { parentBlock = value; } }

        /// <summary>
        /// Starts the handler's block on its flowchart; false when there is none or it already runs.
        /// </summary>
        public virtual bool ExecuteBlock()
        {
            if (parentBlock == null)
            {
                return false;
            }
            Flowchart flowchart = parentBlock.GetFlowchart();
            return flowchart != null && flowchart.ExecuteBlock(parentBlock);
        }
    }

    public class MessageReceived : EventHandler
    {
        [Tooltip("Fungus message to listen for")]
        [SerializeField] protected string message = string.Empty;

        public void OnSendFungusMessage(string message)
        {
            if (this.message == message)
            {
                ExecuteBlock();
            }
        }
    }
}
