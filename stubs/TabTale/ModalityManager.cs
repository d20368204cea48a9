// Stand-in for the TabTale framework: ModalityManager, instantiates a modal's prefab from Resources and tracks the open modals.
// A modal added while another is open waits until all open ones are closed, unless it is overriding or stacking.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public class ModalityManager : IModalityManager
    {
        // the open popups, oldest first
        public readonly List<AppModalView> openModals = new List<AppModalView>();
        private readonly List<AppModalHandle> waiting = new List<AppModalHandle>();

        public bool IsModalPresent
        {
            get { return openModals.Count > 0 || waiting.Count > 0; }
        }

        public IModalHandle Add(IModalHandle handle, bool isOverriding, bool isStacking)
        {
            AppModalHandle appHandle = (AppModalHandle)handle;
            if (openModals.Count == 0 || isOverriding || isStacking)
                Open(appHandle);
            else
                waiting.Add(appHandle);
            return handle;
        }

        public void CloseAllModals()
        {
            waiting.Clear();
            foreach (AppModalView modal in openModals.ToArray())
                modal.Close();
        }

        private void Open(AppModalHandle handle)
        {
            GameObject prefab = Resources.Load<GameObject>(handle.prefabPath);
            if (prefab == null)
                throw new ArgumentException("Modal prefab not found in Resources: " + handle.prefabPath);
            GameObject popup = UnityEngine.Object.Instantiate(prefab);
            AppModalView modal = popup.GetComponent<AppModalView>();
            if (modal == null)
                modal = popup.AddComponent<AppModalView>();
            modal.manager = this;
            modal.handle = handle;
            openModals.Add(modal);
        }

        internal void OnClosed(AppModalView modal)
        {
            if (!openModals.Remove(modal) || openModals.Count > 0 || waiting.Count == 0)
                return;
            AppModalHandle next = waiting[0];
            waiting.RemoveAt(0);
            Open(next);
        }
    }
}
