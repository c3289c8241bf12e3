// Stand-in for the engine (UnityEngine.UI): a slider over minValue..maxValue (0..1 by default);
// setting value clamps it.
namespace UnityEngine.UI
{
    public partial class Slider : MonoBehaviour
    {
        private float _value;

        public float minValue { get; set; } = 0f;

        public float maxValue { get; set; } = 1f;

        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }
}
