// Stand-in for the engine (UnityEngine.UI): a check box; setting isOn to a new value raises
// onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Toggle : Selectable
    {
        private bool _isOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        [System.Serializable]
        public partial class ToggleEvent : UnityEvent<bool>
        {
        }
    }
}
