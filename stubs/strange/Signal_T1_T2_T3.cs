// Stand-in for StrangeIoC (signals): Signal<T1, T2, T3>, a signal with 3 payload value(s).
using System;

namespace strange.extensions.signal.impl
{
    /// <summary>
    /// Strange's Signal&lt;T1, T2, T3&gt; also has AddOnce, which this stub lacks.
    /// </summary>
    public class Signal<T1, T2, T3> : BaseSignal
    {
        public Signal() : base(typeof(T1), typeof(T2), typeof(T3))
        {
        }

        public void AddListener(Action<T1, T2, T3> callback)
        {
            Add(callback);
        }

        public void RemoveListener(Action<T1, T2, T3> callback)
        {
            Remove(callback);
        }

        public void Dispatch(T1 type1, T2 type2, T3 type3)
        {
            foreach (Action<T1, T2, T3> listener in TakeListeners())
                listener(type1, type2, type3);
            DispatchToCommands(type1, type2, type3);
        }
    }
}
