// Stand-in for StrangeIoC (signals): Signal<T1, T2, T3, T4>, a signal with 4 payload value(s).
using System;

namespace strange.extensions.signal.impl
{
    public class Signal<T1, T2, T3, T4> : BaseSignal
    {
        public Signal() : base(typeof(T1), typeof(T2), typeof(T3), typeof(T4))
        {
        }

        public void AddListener(Action<T1, T2, T3, T4> callback)
        {
            Add(callback);
        }

        public void Dispatch(T1 type1, T2 type2, T3 type3, T4 type4)
        {
            foreach (Action<T1, T2, T3, T4> listener in TakeListeners())
                listener(type1, type2, type3, type4);
            DispatchToCommands(type1, type2, type3, type4);
        }
    }
}
