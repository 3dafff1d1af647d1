// Stand-in for Unity's legacy animation: a clip of any name exists (0.5 s unless set), Play and
// CrossFade start it, its events call the named method on the object's components as simulated
// time passes them, and isPlaying ends with the clip. Nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public AnimationState animationState;
    }

    public class AnimationCurve
    {
        /// <summary>
        /// Only the end time is kept, as the curve's length; Unity's curve holds two keyframes with
        /// the given values.
        /// </summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve { length = timeEnd }; }
        internal float length;
    }

    public class AnimationClip : Object
    {
        internal List<AnimationEvent> m_events = new List<AnimationEvent>();
        public float length = 0.5f;
        public WrapMode wrapMode;
        public void AddEvent(AnimationEvent e) { m_events.Add(e); m_events.Sort((a, b) => a.time.CompareTo(b.time)); }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { if (curve != null && curve.length > length) length = curve.length; }
    }

    public class AnimationState
    {
        internal Animation m_owner;
        internal bool m_playing;
        internal float m_lastTime;
        public AnimationClip clip;
        public string name;
        public float speed = 1;
        public float time;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        static List<Animation> s_playing = new List<Animation>();
        Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        public WrapMode wrapMode;

        /// <summary>
        /// A name with no state gets a new one here, backed by a fresh 0.5 s clip, where Unity's
        /// indexer gives null.
        /// </summary>
        public AnimationState this[string name] { get { return State(name); } }

        AnimationState State(string name)
        {
            AnimationState s;
            if (!m_states.TryGetValue(name, out s))
            {
                s = new AnimationState { name = name, clip = new AnimationClip { name = name }, m_owner = this };
                m_states[name] = s;
            }
            return s;
        }

        internal override object CloneComponent()
        {
            Animation a = (Animation)base.CloneComponent();
            a.m_states = new Dictionary<string, AnimationState>();
            foreach (AnimationState s in m_states.Values)
                a.m_states[s.name] = new AnimationState { name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode, m_owner = a };
            return a;
        }

        public void AddClip(AnimationClip c, string name)
        {
            AnimationState s = State(name);
            s.clip = c;
        }
        public void RemoveClip(AnimationClip c)
        {
            foreach (AnimationState s in new List<AnimationState>(m_states.Values)) if (s.clip == c) m_states.Remove(s.name);
        }
        public void RemoveClip(string name) { m_states.Remove(name); }

        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
        /// <summary>
        /// The mode is ignored: every state on every layer stops and true is always given, whereas
        /// Unity's StopSameLayer stops only the clip's layer and Play gives false when there is no
        /// clip to play.
        /// </summary>
        public bool Play(string name, PlayMode mode)
        {
            foreach (AnimationState o in m_states.Values) o.m_playing = false;
            AnimationState s = State(name);
            s.time = 0; s.m_lastTime = -1; s.m_playing = true; s.enabled = true;
            if (!s_playing.Contains(this)) s_playing.Add(this);
            return true;
        }
        public void Stop() { foreach (AnimationState s in m_states.Values) { s.m_playing = false; s.enabled = false; } }
        public bool isPlaying { get { foreach (AnimationState s in m_states.Values) if (s.m_playing) return true; return false; } }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states.Values).GetEnumerator(); }

        // Moves every playing clip on by one frame and fires the events it passes.
        internal static void Tick()
        {
            foreach (Animation a in s_playing.ToArray())
            {
                if (!a || !a.gameObject.activeInHierarchy) { s_playing.Remove(a); continue; }
                if (!a.enabled) continue;
                foreach (AnimationState s in new List<AnimationState>(a.m_states.Values))
                {
                    if (!s.m_playing) continue;
                    float from = s.m_lastTime;
                    s.time += Time.deltaTime * s.speed;
                    s.m_lastTime = s.time;
                    foreach (AnimationEvent e in s.clip.m_events.ToArray())
                        if (e.time > from && e.time <= s.time) a.Fire(e, s);
                    WrapMode wrap = s.wrapMode != WrapMode.Default ? s.wrapMode : a.wrapMode;
                    if (s.time >= s.length)
                    {
                        // PingPong wraps like Loop here, restarting from the clip's start instead
                        // of running backwards as in Unity.
                        if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) { s.time -= s.length; s.m_lastTime = s.time - Time.deltaTime * s.speed; if (s.length <= 0) s.m_playing = false; }
                        else if (wrap != WrapMode.ClampForever) s.m_playing = false;
                    }
                }
                if (!a.isPlaying) s_playing.Remove(a);
            }
        }

        void Fire(AnimationEvent e, AnimationState s)
        {
            e.animationState = s;
            object arg = e.stringParameter;
            foreach (Component c in gameObject.m_components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                System.Reflection.MethodInfo m = UnityPlayer.FindMethod(c.GetType(), e.functionName, e);
                if (m != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(AnimationEvent)) UnityPlayer.CallMethod(c, e.functionName, e);
                else UnityPlayer.CallMethod(c, e.functionName, arg);
            }
        }
    }
}
