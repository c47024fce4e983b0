// Stand-in for the Unity engine's UnityEvents: no engine here.
using System;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private Action m_listeners;

        /// <summary>
        /// Listeners can only be added here; Unity's UnityEvent also has RemoveListener and
        /// RemoveAllListeners.
        /// </summary>
        public void AddListener(Action _listener) => this.m_listeners += _listener;
        public void Invoke() => this.m_listeners?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private Action<T0> m_listeners;

        public void AddListener(Action<T0> _listener) => this.m_listeners += _listener;
        public void Invoke(T0 _arg0) => this.m_listeners?.Invoke(_arg0);
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        private Action<T0, T1> m_listeners;

        public void AddListener(Action<T0, T1> _listener) => this.m_listeners += _listener;
        public void Invoke(T0 _arg0, T1 _arg1) => this.m_listeners?.Invoke(_arg0, _arg1);
    }
}
