// Stand-in for the engine (UnityEngine): a canvas group only keeps its settings for the UI below it.
namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}
