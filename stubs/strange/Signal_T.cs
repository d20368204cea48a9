// Stand-in for StrangeIoC (signals): Signal<T>, a signal with 1 payload value(s).
using System;

namespace strange.extensions.signal.impl
{
    /// <summary>
    /// Unlike strange's Signal&lt;T&gt;, there is no AddOnce.
    /// </summary>
    public class Signal<T> : BaseSignal
    {
        public Signal() : base(typeof(T))
        {
        }

        public void AddListener(Action<T> callback)
        {
            Add(callback);
        }

        public void RemoveListener(Action<T> callback)
        {
            Remove(callback);
        }

        public void Dispatch(T type1)
        {
            foreach (Action<T> listener in TakeListeners())
                listener(type1);
            DispatchToCommands(type1);
        }
    }
}
