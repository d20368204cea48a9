// Stand-in for StrangeIoC (mediation): View, a MonoBehaviour that registers with its context (is injected) on Awake, or on Start if no context existed yet, with its child views first.
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class View : MonoBehaviour
    {
        public bool registeredWithContext { get; set; }

        protected virtual void Awake()
        {
            if (!registeredWithContext)
                bubbleToContext();
        }

        protected virtual void Start()
        {
            if (!registeredWithContext)
                bubbleToContext();
        }

        protected virtual void OnDestroy()
        {
            if (registeredWithContext)
            {
                registeredWithContext = false;
                OnRemoveFromContext();
            }
        }

        // Called once the view has been injected by its context.
        protected virtual void OnRegisterWithContext()
        {
        }

        // Called when a registered view is destroyed.
        protected virtual void OnRemoveFromContext()
        {
        }

        private void bubbleToContext()
        {
            ContextView contextView = GetComponentInParent<ContextView>();
            IContext context = contextView != null && contextView.context != null ? contextView.context : Context.firstContext;
            if (context == null)
                return;
            // as the mediation binder does: the active child views are registered before their parent, the last one first
            View[] views = GetComponentsInChildren<View>();
            for (int i = views.Length - 1; i >= 0; i--)
            {
                if (views[i].registeredWithContext)
                    continue;
                context.AddView(views[i]);
                views[i].registeredWithContext = true;
                views[i].OnRegisterWithContext();
            }
        }
    }
}
