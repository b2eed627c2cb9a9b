// Stand-in for Unity's coroutine types and yield instructions, and WWW reading local files (Unity is not to be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Host.Wait m_Wait;
        internal double m_ResumeAt;
        internal int m_StepFrame, m_EndOfFrame = -1;
        internal Coroutine m_WaitingFor;
        internal List<Coroutine> m_Waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double m_Until;
        public WaitForSecondsRealtime(float time) { m_Until = Time.s_Unscaled + time; }
        public override bool keepWaiting { get { return Time.s_Unscaled < m_Until - 1e-5; } }
    }

    // Reads file:// URLs and plain paths synchronously; any other URL fails (no network here).
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_Url, m_Error;
        readonly byte[] m_Bytes = new byte[0];
        Texture2D m_Texture;

        public WWW(string url)
        {
            m_Url = url;
            string path = url;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(path.Substring(7));
                if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            }
            else if (path.Contains("://"))
            {
                m_Error = "Cannot connect to destination host";
                return;
            }
            try { m_Bytes = File.ReadAllBytes(path); }
            catch (Exception) { m_Error = "Couldn't open file " + path; }
        }

        public string url { get { return m_Url; } }
        public string error { get { return m_Error; } }
        /// <summary>
        /// progress is fixed at 1 in this stub, unlike Unity, where it rises from 0 to 1 as the
        /// download goes on.
        /// </summary>
        public float progress { get { return 1f; } }
        /// <summary>
        /// isDone is always true here because the constructor reads the file at once; in Unity it
        /// stays false until the download finishes.
        /// </summary>
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }
        public byte[] bytes { get { return m_Bytes; } }
        /// <summary>
        /// Dispose has an empty body in this stub; Unity's releases the request and aborts it if it
        /// is still running.
        /// </summary>
        public void Dispose() { }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public Texture2D texture
        {
            get
            {
                if (m_Error != null) return null;
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(m_Bytes);
                }
                return m_Texture;
            }
        }
    }
}
