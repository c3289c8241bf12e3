// Stand-in for the engine (UnityEngine): an animation clip: its name, length in seconds and
// events; no curves.
namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        public float length { get; set; }

        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    /// <summary>Calls functionName on the animated object when the clip reaches time (seconds).</summary>
    public partial class AnimationEvent
    {
        public string functionName { get; set; }

        public float time { get; set; }
    }

    public partial struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip, float weight)
        {
            this.clip = clip;
            this.weight = weight;
        }

        public AnimationClip clip { get; private set; }

        public float weight { get; private set; }
    }
}
