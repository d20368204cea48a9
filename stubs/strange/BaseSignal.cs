// Stand-in for StrangeIoC (signals): BaseSignal, the listener list shared by Signal and Signal<...>, and the hook the command binder uses.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public class BaseSignal
    {
        private readonly List<Delegate> listeners = new List<Delegate>();
        private readonly List<Action<object[]>> commandListeners = new List<Action<object[]>>();
        internal readonly Type[] payloadTypes;

        protected BaseSignal(params Type[] payloadTypes)
        {
            this.payloadTypes = payloadTypes;
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        internal void AddCommandListener(Action<object[]> listener)
        {
            commandListeners.Add(listener);
        }

        // A listener is added once only, as in strange.
        protected void Add(Delegate listener)
        {
            if (listener != null && !listeners.Contains(listener))
                listeners.Add(listener);
        }

        protected void Remove(Delegate listener)
        {
            listeners.Remove(listener);
        }

        // The listeners to call for one dispatch, in the order they were added.
        // Listeners added or removed while the dispatch runs don't change this copy.
        protected Delegate[] TakeListeners()
        {
            return listeners.ToArray();
        }

        protected void DispatchToCommands(params object[] payload)
        {
            foreach (Action<object[]> listener in commandListeners.ToArray())
                listener(payload);
        }
    }
}
