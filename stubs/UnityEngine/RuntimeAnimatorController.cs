// Stand-in for the engine (UnityEngine): an animator controller, reduced to its list of clips.
namespace UnityEngine
{
    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; }
    }
}
