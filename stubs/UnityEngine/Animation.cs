// Stand-in for Unity's legacy Animation, AnimationClip and AnimationState: play state and clip time, nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip() { }
    }

    public class AnimationState
    {
        public float time { get; set; }
    }

    public class Animation : Behaviour
    {
        private AnimationClip m_Clip;

        bool playing;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        // The default clip; a blank clip named after the object when none was given.
        public AnimationClip clip
        {
            get
            {
                if (m_Clip == null) m_Clip = new AnimationClip { name = gameObject != null ? gameObject.name : "Animation" };
                return m_Clip;
            }
            set { m_Clip = value; }
        }

        public bool isPlaying { get { return playing; } }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        // Plays the default clip.
        public bool Play()
        {
            playing = true;
            return true;
        }

        // Stops and rewinds, as Unity does.
        public void Stop()
        {
            playing = false;
            foreach (AnimationState s in states.Values) s.time = 0f;
        }

        // Would apply the current state to the object; there is nothing to pose here.
        public void Sample() { }
    }
}
