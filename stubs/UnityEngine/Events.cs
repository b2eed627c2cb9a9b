// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners (Unity is not to be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
    }
}
