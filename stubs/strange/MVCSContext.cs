// Stand-in for StrangeIoC (context): MVCSContext, a context with an injection binder and a signal-based command binder.
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class MVCSContext : Context
    {
        public IInjectionBinder injectionBinder { get; private set; }
        public ICommandBinder commandBinder { get; private set; }

        public MVCSContext(MonoBehaviour view) : base(view)
        {
            // a later context also sees the first context's CrossContext() bindings
            MVCSContext first = firstContext as MVCSContext;
            InjectionBinder binder = new InjectionBinder(first != null && first != this ? (InjectionBinder)first.injectionBinder : null);
            injectionBinder = binder;
            commandBinder = new CommandBinder(binder);
            injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder);
            injectionBinder.Bind<ICommandBinder>().ToValue(commandBinder);
        }

        // Injects a view's [Inject] members.
        public override void AddView(object view)
        {
            injectionBinder.injector.Inject(view);
        }
    }
}
