// Stand-in for the engine (UnityEngine.Events): events with runtime listeners, called in the order
// they were added. Serializable as in the engine: a cloned object gets a fresh event without the
// runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public partial class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        /// <summary>Listeners added during the call take effect from the next one.</summary>
        public void Invoke()
        {
            foreach (var call in _listeners.ToArray())
            {
                call();
            }
        }
    }
}
