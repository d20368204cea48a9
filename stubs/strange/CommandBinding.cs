// Stand-in for StrangeIoC (commands): CommandBinding, the command types bound to one signal.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;

namespace strange.extensions.command.impl
{
    public class CommandBinding : ICommandBinding
    {
        internal readonly List<Type> commands = new List<Type>();

        public ICommandBinding To<T>()
        {
            commands.Add(typeof(T));
            return this;
        }
    }
}
