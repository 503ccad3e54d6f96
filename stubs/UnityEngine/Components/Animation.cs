// Stand-in for Unity's Animation, AnimationState and Animator (engine not available here): nothing is posed;
// the playing state is kept and runs out with scaled time after the clip's length; Animator keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        internal bool playing;
        float startTime, baseTime, rate = 1f;

        public float length { get { return clip.length; } }
        public float time
        {
            get { return playing ? baseTime + (Time.time - startTime) * rate : baseTime; }
            set { baseTime = value; startTime = Time.time; }
        }
        public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }
        public float speed { get { return rate; } set { time = time; rate = value; } }
        public bool enabled
        {
            get { return playing && (rate >= 0f ? time < length : time > 0f); }
            set { time = time; playing = value; }
        }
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

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip, name = newName };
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

        public bool IsPlaying(string name) { return states.ContainsKey(name) && states[name].enabled; }

        public bool Play()
        {
            if (clip == null) return false;
            AnimationState state;
            if (!states.TryGetValue(clip.name, out state) || state.clip != clip)
                AddClip(clip, clip.name);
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

        public void CrossFade(string animation) { Play(animation); }

        public void Stop()
        {
            foreach (var state in states.Values)
                Stop(state);
        }

        public void Stop(string name)
        {
            if (states.ContainsKey(name)) Stop(states[name]);
        }

        static void Stop(AnimationState state)
        {
            state.playing = false;
            state.time = 0f;
        }

        public void Rewind()
        {
            foreach (var state in states.Values)
                state.time = 0f;
        }

        // Sampling poses the objects at the states' times; nothing is drawn here.
        public void Sample() { }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> parameterTable;
        int parametersFor;
        public float speed = 1f;

        // This animator's parameters and layer weights (a copy made by Instantiate starts with its own).
        Dictionary<string, object> parameters
        {
            get
            {
                if (parametersFor != GetInstanceID())
                {
                    parameterTable = new Dictionary<string, object>();
                    parametersFor = GetInstanceID();
                }
                return parameterTable;
            }
        }

        // The state last started with Play (stand-in only: no state machine runs here).
        public string playingState { get; private set; }

        public void Play(string stateName) { playingState = stateName; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
        public void SetLayerWeight(int layerIndex, float weight) { parameters["layer " + layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { object v; return parameters.TryGetValue("layer " + layerIndex, out v) ? (float)v : (layerIndex == 0 ? 1f : 0f); }
    }
}
