// Stand-in for StrangeIoC (context): ContextView, the scene object holding the context; views below it register with its context.
using strange.extensions.context.api;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class ContextView : MonoBehaviour
    {
        public IContext context;

        protected virtual void OnDestroy()
        {
            if (Context.firstContext == context)
                Context.firstContext = null;
        }
    }
}
