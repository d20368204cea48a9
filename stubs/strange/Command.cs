// Stand-in for StrangeIoC (commands): Command, the base of commands run by a bound signal.
using System;
using strange.extensions.command.api;
using strange.extensions.injector.api;

namespace strange.extensions.command.impl
{
    public class Command
    {
        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        [Inject]
        public ICommandBinder commandBinder { get; set; }

        internal bool retain;

        public virtual void Execute()
        {
            throw new NotImplementedException("You must override the Execute method in every Command");
        }

        // Keeps the command alive after Execute returns, until Release.
        public void Retain()
        {
            retain = true;
        }

        public void Release()
        {
            retain = false;
            CommandBinder binder = commandBinder as CommandBinder;
            if (binder != null)
                binder.ReleaseCommand(this);
        }
    }
}
