// Stand-in for the engine (UnityEngine.Events): events with runtime listeners, called in the order
// they were added. Serializable as in the engine: a cloned object gets a fresh event without the
// runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public partial class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        /// <summary>Listeners added or removed during the call take effect from the next one.</summary>
        public void Invoke()
        {
            foreach (var call in _listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public partial class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            _listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in _listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
