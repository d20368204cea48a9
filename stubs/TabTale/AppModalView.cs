// Stand-in for the TabTale framework: AppModalView, the component on an open modal popup; Close destroys the popup and tells its manager.
using UnityEngine;

namespace TabTale
{
    public class AppModalView : MonoBehaviour
    {
        internal ModalityManager manager;
        // the request this popup was opened for (its prefab path and mask)
        public AppModalHandle handle;

        public void Close()
        {
            Destroy(gameObject);
            if (manager != null)
                manager.OnClosed(this);
        }

        void OnDestroy()
        {
            if (manager != null)
                manager.OnClosed(this);
        }
    }
}
