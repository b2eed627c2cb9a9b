// Stand-in for Unity's Animation, Animator, ParticleSystem and audio: each plays for its clip's length on game time, then stops; an Animator's clip events are sent as it passes them (Unity is not to be had here).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public class AnimationClip : Object
    {
        [SerializeField] float m_Length = Animation.DefaultLength;
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] List<AnimationEvent> m_Events = new List<AnimationEvent>();
        bool m_Curved;

        // Read-only, as in Unity: the clip lasts to the last key of its curves (the curves animate nothing here).
        public float length { get { return m_Length; } }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            Keyframe[] keys = curve.keys;
            float end = keys.Length > 0 ? keys[keys.Length - 1].time : 0f;
            m_Length = m_Curved ? Math.Max(m_Length, end) : end;
            m_Curved = true;
        }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events = new List<AnimationEvent>(value); } }
        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }

        // The events whose time lies in (from, to] of clip time, laps of a looping clip counted.
        internal void Fire(GameObject target, double from, double to)
        {
            bool loop = m_WrapMode == WrapMode.Loop || m_WrapMode == WrapMode.PingPong;
            if (!loop) to = Math.Min(to, m_Length);
            if (m_Events.Count == 0 || to <= from || (loop && m_Length <= 0f)) return;
            long first = loop ? (long)Math.Floor(Math.Max(from, 0) / m_Length) : 0, last = loop ? (long)Math.Floor(to / m_Length) : 0;
            for (long lap = first; lap <= last; lap++)
                foreach (AnimationEvent e in m_Events.ToArray())
                {
                    double at = e.time + lap * (double)m_Length;
                    if (at > from && at <= to && target != null && target.activeInHierarchy)
                        target.SendMessage(e.functionName);
                }
        }
    }

    // A call by name, sent to the animated object when its clip passes time.
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public sealed class Animation : Behaviour
    {
        internal const float DefaultLength = 0.5f;
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] List<string> m_ClipNames = new List<string>();
        string m_Playing;
        AnimationClip m_PlayingClip;
        double m_Start;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Clips.Add(clip);
            m_ClipNames.Add(newName);
            if (m_Clip == null) m_Clip = clip;
        }

        public AnimationClip GetClip(string name)
        {
            int i = m_ClipNames.IndexOf(name);
            if (i >= 0) return m_Clips[i];
            return m_Clip != null && m_Clip.name == name ? m_Clip : null;
        }

        public bool Play() { return Play(m_Clip != null ? m_Clip.name : ""); }

        // A name without a registered clip plays for DefaultLength seconds.
        public bool Play(string animation)
        {
            m_Playing = animation;
            m_PlayingClip = GetClip(animation);
            m_Start = Time.s_Time;
            // This returns true even when no clip has that name, and the name then plays for
            // DefaultLength; Unity's Play returns false in that case and plays nothing.
            return true;
        }

        public void Stop() { m_Playing = null; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing == null || !isActiveAndEnabled) return false;
                if (m_PlayingClip == null) return Time.s_Time - m_Start < DefaultLength;
                return m_PlayingClip.wrapMode == WrapMode.Loop || m_PlayingClip.wrapMode == WrapMode.PingPong || Time.s_Time - m_Start < m_PlayingClip.length;
            }
        }

        public bool IsPlaying(string name) { return isPlaying && m_Playing == name; }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
        [SerializeField] List<string> m_ExitFrom = new List<string>(), m_ExitTo = new List<string>();

        // Set by the host: the clips of the controller's states, one per state name.
        public AnimationClip[] animationClips { get { return m_Clips; } set { m_Clips = value ?? new AnimationClip[0]; } }

        // Set by the host: the state a state goes on to once its clip (not looping) has played, a transition on exit time.
        public void AddExit(string state, string next) { m_ExitFrom.Add(state); m_ExitTo.Add(next); }

        internal string ExitOf(int shortNameHash)
        {
            int i = m_ExitFrom.FindIndex(state => Animator.StringToHash(state) == shortNameHash);
            return i >= 0 ? m_ExitTo[i] : null;
        }

        internal string NameOf(int hash)
        {
            foreach (AnimationClip clip in m_Clips)
                if (clip != null && (Animator.StringToHash(clip.name) == hash || Animator.StringToHash("Base Layer." + clip.name) == hash)) return clip.name;
            return null;
        }

        internal AnimationClip ClipOf(int shortNameHash)
        {
            foreach (AnimationClip clip in m_Clips)
                if (clip != null && Animator.StringToHash(clip.name) == shortNameHash) return clip;
            return null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath, m_ShortName;
        internal float m_NormalizedTime, m_Length;
        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_ShortName; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_FullPath || h == m_ShortName; }
    }

    // States have no graph here: Play sets the current state, which runs for the length of the controller's clip
    // named as the state (StateLength seconds without one) per loop; each frame the clip's events passed are sent,
    // and a state with an exit goes on to it when its clip has played.
    public class Animator : Behaviour
    {
        internal const float StateLength = 1f;
        static readonly List<Animator> s_Ticking = new List<Animator>();
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        int m_FullPath, m_ShortName;
        double m_Start, m_EventsAt;
        float m_StartNormalized;
        AnimationClip m_Clip;
        string m_Exit;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

        public float speed
        {
            get { return m_Speed; }
            set { m_StartNormalized = Normalized(); m_Start = Time.s_Time; m_Speed = value; }
        }

        float Length { get { return m_Clip != null && m_Clip.length > 0f ? m_Clip.length : StateLength; } }

        float Normalized() { return m_StartNormalized + (float)(Time.s_Time - m_Start) * m_Speed / Length; }

        // Called by the host each frame after Update: the events of the playing clips up to now, then the exits.
        internal static void FireEvents()
        {
            s_Ticking.RemoveAll(a => a.m_Destroyed || (a.m_Clip == null && a.m_Exit == null));
            foreach (Animator a in s_Ticking.ToArray())
            {
                if (a.m_Destroyed || !a.isActiveAndEnabled) continue;
                double now = (double)a.Normalized() * a.Length, from = a.m_EventsAt;
                a.m_EventsAt = now;
                if (a.m_Clip != null) a.m_Clip.Fire(a.gameObject, from, now);
                bool loop = a.m_Clip != null && (a.m_Clip.wrapMode == WrapMode.Loop || a.m_Clip.wrapMode == WrapMode.PingPong);
                if (a.m_Exit != null && !loop && now >= a.Length && !a.m_Destroyed) a.Play(a.m_Exit);
            }
        }

        internal static void ClearEvents() { s_Ticking.Clear(); }

        public static int StringToHash(string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name);
            return (int)Png.Crc32(bytes, 0, bytes.Length);
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        /// <summary>
        /// The layer argument is ignored in this stub, which puts every state in one base layer;
        /// Unity plays the state on the given layer, and -1 picks the first layer that holds it.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity)
        {
            int dot = stateName.LastIndexOf('.');
            int full = StringToHash(dot >= 0 ? stateName : "Base Layer." + stateName);
            SetState(full, StringToHash(dot >= 0 ? stateName.Substring(dot + 1) : stateName), normalizedTime);
        }

        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }

        // As in Unity, the hash is a state's full path hash or its name hash: a state of the controller is found by either.
        public void Play(int stateNameHash, int layer, float normalizedTime = float.NegativeInfinity)
        {
            string name = m_Controller != null ? m_Controller.NameOf(stateNameHash) : null;
            if (name != null) Play(name, layer, normalizedTime);
            else SetState(stateNameHash, stateNameHash, normalizedTime);
        }

        void SetState(int full, int shortName, float normalizedTime)
        {
            bool same = full == m_FullPath;
            m_FullPath = full;
            m_ShortName = shortName;
            bool restart = !float.IsNegativeInfinity(normalizedTime) || !same;
            if (!float.IsNegativeInfinity(normalizedTime)) { m_StartNormalized = normalizedTime; m_Start = Time.s_Time; }
            else if (!same) { m_StartNormalized = 0f; m_Start = Time.s_Time; }
            if (!restart) return;
            m_Clip = m_Controller != null ? m_Controller.ClipOf(shortName) : null;
            m_Exit = m_Controller != null ? m_Controller.ExitOf(shortName) : null;
            m_EventsAt = m_StartNormalized * Length - 1e-6;
            if (((m_Clip != null && m_Clip.events.Length > 0) || m_Exit != null) && !s_Ticking.Contains(this)) s_Ticking.Add(this);
        }

        /// <summary>
        /// layerIndex is ignored here, so the one current state comes back whatever layer is asked
        /// for, while Unity gives each layer its own state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_FullPath = m_FullPath, m_ShortName = m_ShortName, m_NormalizedTime = Normalized(), m_Length = Length };
        }

        /// <summary>
        /// StopPlayback has an empty body in this stub; in Unity it ends the Animator's recorder
        /// playback mode.
        /// </summary>
        public void StopPlayback() { }
        /// <summary>
        /// Any name is stored with no check that the controller has such a parameter, where Unity
        /// warns that it does not exist. The trigger is never reset, because no transition consumes
        /// it here.
        /// </summary>
        public void SetTrigger(string name) { m_Parameters[name] = true; }
        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public bool GetBool(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is bool b && b; }
        public void SetInteger(string name, int value) { m_Parameters[name] = value; }
    }

    // Plays for duration seconds (default 1) and stops unless looping; Play/Stop/Clear take the child systems along.
    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 1f;
        [SerializeField] bool m_Loop;
        bool m_Playing;
        double m_Start;

        public float duration { get { return m_Duration; } set { m_Duration = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying { get { return m_Playing && gameObject.IsLive && (m_Loop || Time.s_Time - m_Start < m_Duration); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) { ps.m_Playing = true; ps.m_Start = Time.s_Time; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.m_Playing = false; }
        public void Clear() { Clear(true); }
        /// <summary>
        /// Clear does nothing in this stub, whichever systems are asked for; Unity's removes the
        /// particles already emitted.
        /// </summary>
        public void Clear(bool withChildren) { }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
    }

    public sealed class AudioClip : Object
    {
        [SerializeField] int m_Samples, m_Channels = 1, m_Frequency = 44100;

        AudioClip() { }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        /// <summary>
        /// stream is ignored in this stub; in Unity a streamed clip takes its samples from a PCM
        /// reader callback as it plays.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }
    }

    // Plays on real (unscaled) time; a non-looping clip stops after its length.
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        bool m_Playing, m_Paused;
        double m_Start, m_PausedAt;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        double Elapsed { get { return (m_Paused ? m_PausedAt : Time.s_Unscaled) - m_Start; } }

        public bool isPlaying
        {
            get { return m_Playing && !m_Paused && m_Clip != null && isActiveAndEnabled && (m_Loop || Elapsed < m_Clip.length); }
        }

        public void Play() { m_Playing = true; m_Paused = false; m_Start = Time.s_Unscaled; }
        public void Stop() { m_Playing = m_Paused = false; }
        public void Pause() { if (m_Playing && !m_Paused) { m_Paused = true; m_PausedAt = Time.s_Unscaled; } }
        public void UnPause() { if (m_Paused) { m_Paused = false; m_Start += Time.s_Unscaled - m_PausedAt; } }
    }

    public sealed class AudioListener : Behaviour { }
}
