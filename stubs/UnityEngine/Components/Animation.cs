// Stand-in for Unity's Animation, AnimationState and Animator (engine not available here): nothing is posed;
// the playing state is kept and runs out with scaled time after the clip's length; Animator's calls do nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        internal bool playing;
        float startTime, baseTime;

        public float length { get { return clip.length; } }
        public float time
        {
            get { return playing ? baseTime + Time.time - startTime : baseTime; }
            set { baseTime = value; startTime = Time.time; }
        }
        public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }
        public bool enabled { get { return playing && time < length; } }
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> stateTable;
        int statesFor;
        public AnimationClip clip;

        // This animation's states (a copy made by Instantiate starts with its own).
        Dictionary<string, AnimationState> states
        {
            get
            {
                if (statesFor != GetInstanceID())
                {
                    stateTable = new Dictionary<string, AnimationState>();
                    statesFor = GetInstanceID();
                }
                return stateTable;
            }
        }

        // The scene's Animation holds each clip the game names: a state asked for by a new name gets a blank clip.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    var stateClip = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
                    states[name] = state = new AnimationState { clip = stateClip, name = name };
                }
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (var state in states.Values)
                    if (state.enabled) return true;
                return false;
            }
        }

        public bool Play()
        {
            if (clip == null) return false;
            AnimationState state;
            if (!states.TryGetValue(clip.name, out state) || state.clip != clip)
                states[clip.name] = new AnimationState { clip = clip, name = clip.name };
            return Play(clip.name);
        }

        public bool Play(string animation)
        {
            Stop();
            var state = this[animation];
            state.time = 0f;
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (var state in states.Values)
            {
                state.playing = false;
                state.time = 0f;
            }
        }

        // Sampling poses the objects at the states' times; nothing is drawn here.
        public void Sample() { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        // No state machine runs here and nothing reads the parameters back.
        public void Play(string stateName) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetLayerWeight(int layerIndex, float weight) { }
    }
}
