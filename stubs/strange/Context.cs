// Stand-in for StrangeIoC (context): Context, the root of a game's wiring; the first one created is Context.firstContext.
using strange.extensions.context.api;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class Context : IContext
    {
        // The first context created; views that find no ContextView above them register with it.
        public static IContext firstContext;

        public object contextView;

        public Context(MonoBehaviour view)
        {
            contextView = view;
            if (firstContext == null)
                firstContext = this;
        }

        // Maps the bindings, then launches the app.
        public virtual void Start()
        {
            mapBindings();
            Launch();
        }

        protected virtual void mapBindings()
        {
        }

        public virtual void Launch()
        {
        }

        public virtual void AddView(object view)
        {
        }
    }
}
