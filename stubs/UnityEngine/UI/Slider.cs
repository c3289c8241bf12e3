// Stand-in for the engine (UnityEngine.UI): a slider over minValue..maxValue (0..1 by default);
// setting value clamps it and raises onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Slider : Selectable
    {
        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get; set; } = 0f;

        public float maxValue { get; set; } = 1f;

        public float value
        {
            get { return _value; }
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }

        [System.Serializable]
        public partial class SliderEvent : UnityEvent<float>
        {
        }
    }
}
