// Stand-in for UnityEngine.Events (Unity engine): UnityAction, UnityEvent and its saved calls
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // A call saved with a prefab or scene, as the inspector sets it: the target object's scripts get the method by name.
    [Serializable]
    public class PersistentCall
    {
        public GameObject m_Target;
        public string m_MethodName;
    }

    [Serializable]
    public class UnityEvent
    {
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // listeners added at run time
        [NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void Invoke()
        {
            foreach (var p in m_PersistentCalls) if (p.m_Target) Engine.SendMessageToScripts(p.m_Target, p.m_MethodName);
            foreach (var c in m_Calls.ToArray()) c();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
    }
}
