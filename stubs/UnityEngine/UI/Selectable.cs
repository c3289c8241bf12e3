// Stand-in for the engine (UnityEngine.UI): the base of UI controls the player can use.
namespace UnityEngine.UI
{
    public partial class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }
}
