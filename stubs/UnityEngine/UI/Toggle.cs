// Stand-in for the engine (UnityEngine.UI): a check box.
namespace UnityEngine.UI
{
    public partial class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; }
    }
}
