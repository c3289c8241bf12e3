using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Runs its block when the CallbackSender it waits for calls back; every sender's callback
    /// reaches every handler, which ignores the other senders.
    /// </summary>
    public class CallbackReceived : EventHandler
    {
        [Tooltip("Sender whose callback runs the block")]
        [SerializeField]
        private CallbackSender _sender;

        public void OnCallbackReceived(CallbackSender sender)
        {
            if (sender != null && sender == _sender)
            {
                ExecuteBlock();
            }
        }
    }
}
