// Stand-in for StrangeIoC (signals): Signal<T1, T2>, a signal with 2 payload value(s).
using System;

namespace strange.extensions.signal.impl
{
    /// <summary>
    /// Strange's Signal&lt;T1, T2&gt; also offers AddOnce; this stub does not.
    /// </summary>
    public class Signal<T1, T2> : BaseSignal
    {
        public Signal() : base(typeof(T1), typeof(T2))
        {
        }

        public void AddListener(Action<T1, T2> callback)
        {
            Add(callback);
        }

        public void RemoveListener(Action<T1, T2> callback)
        {
            Remove(callback);
        }

        public void Dispatch(T1 type1, T2 type2)
        {
            foreach (Action<T1, T2> listener in TakeListeners())
                listener(type1, type2);
            DispatchToCommands(type1, type2);
        }
    }
}
