// Stand-in for StrangeIoC (signals): Signal without payload.
using System;

namespace strange.extensions.signal.impl
{
    /// <summary>
    /// No AddOnce here, unlike strange's Signal.
    /// </summary>
    public class Signal : BaseSignal
    {
        public Signal() : base()
        {
        }

        public void AddListener(Action callback)
        {
            Add(callback);
        }

        public void RemoveListener(Action callback)
        {
            Remove(callback);
        }

        public void Dispatch()
        {
            foreach (Action listener in TakeListeners())
                listener();
            DispatchToCommands();
        }
    }
}
