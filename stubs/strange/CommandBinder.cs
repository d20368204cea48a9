// Stand-in for StrangeIoC (commands): CommandBinder (signal-based): a dispatched signal creates its commands, injects them
// (the signal's payload by type, the rest from the injection binder), runs Execute and keeps them while retained.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl
{
    public class CommandBinder : ICommandBinder
    {
        private readonly InjectionBinder injectionBinder;
        private readonly Dictionary<Type, CommandBinding> bindings = new Dictionary<Type, CommandBinding>();
        internal readonly List<Command> retainedCommands = new List<Command>();

        public CommandBinder(InjectionBinder injectionBinder)
        {
            this.injectionBinder = injectionBinder;
        }

        public ICommandBinding Bind<T>()
        {
            CommandBinding binding;
            if (bindings.TryGetValue(typeof(T), out binding))
                return binding;
            binding = new CommandBinding();
            bindings[typeof(T)] = binding;
            // as in strange, a signal that is not bound yet is bound as a singleton
            if (!injectionBinder.HasBinding(typeof(T)))
                injectionBinder.Bind<T>().ToSingleton();
            BaseSignal signal = (BaseSignal)injectionBinder.GetInstance(typeof(T));
            signal.AddCommandListener(payload => Run(binding, signal.payloadTypes, payload));
            return binding;
        }

        private void Run(CommandBinding binding, Type[] payloadTypes, object[] payload)
        {
            foreach (Type type in binding.commands.ToArray())
            {
                Command command = (Command)Activator.CreateInstance(type);
                injectionBinder.Inject(command, payloadTypes, payload);
                command.Execute();
                if (command.retain && !retainedCommands.Contains(command))
                    retainedCommands.Add(command);
            }
        }

        internal void ReleaseCommand(Command command)
        {
            retainedCommands.Remove(command);
        }
    }
}
