// Stand-in for the engine (UnityEngine): an animator without a state machine. A trigger plays the
// controller's clip of the same name once, from the next frame; on the way its events call their
// functionName on the object (SendMessage) as the clip's time passes them. When the clip ends the
// animator idles, and the first clip counts as the current one.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        private string _trigger;
        private AnimationClip _clip;
        private float _time;

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name)
        {
            _trigger = name;
        }

        /// <summary>The playing clip, or the first clip while idle; empty without clips.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clip = _clip;
            if (clip == null && runtimeAnimatorController != null && runtimeAnimatorController.animationClips != null
                && runtimeAnimatorController.animationClips.Length > 0)
            {
                clip = runtimeAnimatorController.animationClips[0];
            }
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(clip, 1f) };
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (_trigger != null)
            {
                var clip = FindClip(_trigger);
                _trigger = null;
                if (clip != null)
                {
                    _clip = clip;
                    _time = 0f;
                }
            }
            if (_clip == null) return;

            var playing = _clip;
            var from = _time;
            var to = _time + deltaTime * speed;
            _time = to;
            if (to >= playing.length)
            {
                _clip = null;
            }
            if (playing.events == null) return;

            var due = new List<AnimationEvent>();
            foreach (var e in playing.events)
            {
                // Each frame takes the events in [from, to); the last frame also takes one at the end.
                if (e != null && e.time >= from && (e.time < to || (to >= playing.length && e.time <= playing.length)))
                {
                    due.Add(e);
                }
            }
            due.Sort((a, b) => a.time.CompareTo(b.time));
            foreach (var e in due)
            {
                if (this == null) return;
                SendMessage(e.functionName);
            }
        }

        private AnimationClip FindClip(string name)
        {
            if (runtimeAnimatorController == null || runtimeAnimatorController.animationClips == null) return null;
            foreach (var clip in runtimeAnimatorController.animationClips)
            {
                if (clip != null && clip.name == name) return clip;
            }
            return null;
        }
    }
}
