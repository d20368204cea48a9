// Stand-in for the TabTale framework: GameView, a strange View that is injected, then registered (OnRegister/AddListeners) on Awake and unregistered (OnUnRegister/RemoveListeners) on destroy.
using strange.extensions.mediation.impl;

namespace TabTale
{
    public class GameView : View
    {
        protected override void OnRegisterWithContext()
        {
            OnRegister();
        }

        protected override void OnRemoveFromContext()
        {
            OnUnRegister();
        }

        protected virtual void OnRegister()
        {
            AddListeners();
        }

        protected virtual void OnUnRegister()
        {
            RemoveListeners();
        }

        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }
    }
}
