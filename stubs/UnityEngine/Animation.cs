// Stand-in for UnityEngine (Unity engine): Animator, AnimatorStateInfo, AnimatorClipInfo, RuntimeAnimatorController, StateMachineBehaviour, Animation, AnimationState, AnimationClip, AnimationEvent
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Controller asset: its states (the first is the default) with their lengths, clips and the state their end leads to,
    // and the transitions the code waits for (a set bool or trigger leads to a state). A state only played by name needs no entry.
    public class RuntimeAnimatorController : Object
    {
        [Serializable]
        public class State
        {
            public string name;
            public float length = 1f;
            public string clip;
            public string next;
        }

        [Serializable]
        public class Transition
        {
            public string parameter;
            public string to;
        }

        public List<State> states = new List<State>();
        public List<Transition> transitions = new List<Transition>();

        internal State Find(string stateName) { return states.Find(s => new AnimatorStateInfo { m_Name = s.name }.IsName(stateName)); }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public AnimationEvent[] events = new AnimationEvent[0];
        public List<ScaleCurve> scaleCurves = new List<ScaleCurve>();

        // The uniform local scale of the object at path (under the animated object), linear between (time, scale) keys.
        [Serializable]
        public class ScaleCurve
        {
            public string path;
            public List<Vector2> keys = new List<Vector2>();

            internal float Evaluate(float time)
            {
                int i = keys.FindIndex(k => k.x >= time);
                if (i <= 0) return i == 0 ? keys[0].y : keys[keys.Count - 1].y;
                return Mathf.Lerp(keys[i - 1].y, keys[i].y, (time - keys[i - 1].x) / (keys[i].x - keys[i - 1].x));
            }
        }
    }

    // Calls the method of that name on the animated object's behaviours when its clip reaches the time.
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Length;
        internal float m_NormalizedTime;
        public bool IsName(string name) { return m_Name == name || (m_Name != null && m_Name.EndsWith("." + name)) || name.EndsWith("." + m_Name); }
        public float length { get { return m_Length; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        public AnimationClip clip { get { return m_Clip; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // The state last played, its start time and the parameters; each frame it follows its controller's transitions.
    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;
        Dictionary<string, object> m_Params = new Dictionary<string, object>();
        [NonSerialized] HashSet<string> m_Triggers = new HashSet<string>();
        Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
        string m_State = "";
        float m_StateStart;
        float m_StateOffset;

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_StateStart = Time.time;
            m_StateOffset = normalizedTime;
        }

        // A new controller starts from its default state with its parameters reset.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                if (value == m_Controller) return;
                m_Controller = value;
                m_Params.Clear();
                m_Triggers.Clear();
                m_Clips.Clear();
                if (value != null && value.states.Count > 0) Play(value.states[0].name);
            }
        }

        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public bool GetBool(string name) { return m_Params.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetFloat(string name, float value) { m_Params[name] = value; }
        public void SetTrigger(string name) { m_Triggers.Add(name); }

        void Update()
        {
            if (m_Controller == null) return;
            foreach (var t in m_Controller.transitions)
            {
                if (GetCurrentAnimatorStateInfo(0).IsName(t.to) || !(GetBool(t.parameter) || m_Triggers.Remove(t.parameter))) continue;
                Play(t.to);
                return;
            }
            var state = m_Controller.Find(m_State);
            if (state != null && !string.IsNullOrEmpty(state.next) && GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) Play(state.next);
        }

        AnimationClip Clip()
        {
            if (!m_Clips.TryGetValue(m_State, out var c))
            {
                var state = m_Controller?.Find(m_State);
                c = new AnimationClip { name = state?.clip ?? m_State, length = state?.length ?? 1f };
                m_Clips[m_State] = c;
            }
            return c;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var len = Clip().length;
            return new AnimatorStateInfo
            {
                m_Name = m_State,
                m_Length = len,
                m_NormalizedTime = m_StateOffset + (len > 0f ? (Time.time - m_StateStart) / len : 0f)
            };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo { m_Clip = Clip() } };
        }
    }

    // A clip's time: set by normalizedTime, running from there while enabled; a clip that reaches its end stops and rewinds, as WrapMode.Once does.
    public class AnimationState
    {
        internal float m_Time;
        internal float m_Since;
        internal bool m_Enabled;
        public AnimationClip clip;
        public float speed = 1f;

        internal bool Running
        {
            get
            {
                if (m_Enabled && m_Time + (Time.time - m_Since) * speed >= clip.length) { m_Enabled = false; m_Time = 0f; }
                return m_Enabled;
            }
        }

        public float normalizedTime
        {
            get { return clip.length > 0f ? (Running ? m_Time + (Time.time - m_Since) * speed : m_Time) / clip.length : 1f; }
            set { m_Time = value * clip.length; m_Since = Time.time; }
        }
    }

    // Legacy animation: named clips (any name is a clip); Play runs one from its state's time, Stop rewinds.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        List<AnimationClip> m_Animations = new List<AnimationClip>();
        [System.NonSerialized] Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        [System.NonSerialized] AnimationState m_Playing;
        float m_SampledTime;

        public AnimationClip GetClip(string name)
        {
            foreach (var c in m_Animations) if (c != null && c.name == name) return c;
            if (clip != null && clip.name == name) return clip;
            var nc = new AnimationClip { name = name };
            m_Animations.Add(nc);
            return nc;
        }

        public AnimationState this[string name]
        {
            get
            {
                if (!m_States.TryGetValue(name, out var s)) { s = new AnimationState { clip = GetClip(name) }; m_States[name] = s; }
                return s;
            }
        }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            var s = this[animation];
            if (m_Playing != null && m_Playing != s) { m_Playing.m_Enabled = false; m_Playing.m_Time = 0f; }
            if (!s.Running) { s.m_Enabled = true; s.m_Since = Time.time; m_SampledTime = -1f; }
            m_Playing = s;
            return true;
        }
        public void Stop()
        {
            foreach (var s in m_States.Values) { s.m_Enabled = false; s.m_Time = 0f; }
            m_Playing = null;
        }

        void OnEnable()
        {
            if (playAutomatically) Play();
        }

        // Samples the playing clip: its scale curves, and the events it has passed since the last frame (up to its end).
        void Update()
        {
            if (m_Playing == null || m_SampledTime >= m_Playing.clip.length) return;
            var c = m_Playing.clip;
            float time = m_Playing.Running ? Math.Min(m_Playing.normalizedTime, 1f) * c.length : c.length;
            foreach (var curve in c.scaleCurves)
            {
                var t = transform.Find(curve.path);
                if (t != null) t.localScale = Vector3.one * curve.Evaluate(time);
            }
            foreach (var e in c.events)
                if (e.time > m_SampledTime && e.time <= time)
                    Engine.SendMessageToScripts(gameObject, e.functionName);
            m_SampledTime = time;
        }

        public bool isPlaying { get { return m_Playing != null && m_Playing.Running; } }
        public bool IsPlaying(string name) { return isPlaying && m_Playing.clip.name == name; }
    }
}
