// Stand-in for the engine (UnityEngine.UI): a button; a click is onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        [System.Serializable]
        public partial class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
