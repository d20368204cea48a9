// Stand-in for the TabTale framework: BackButtonService, a scene behaviour that passes the back key (Escape) to its listeners, latest first, until one handles it.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public class BackButtonService : MonoBehaviour, IBackButtonService
    {
        private readonly List<IBackButtonListener> listeners = new List<IBackButtonListener>();

        public void AddListener(IBackButtonListener listener)
        {
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void RemoveListener(IBackButtonListener listener)
        {
            listeners.Remove(listener);
        }

        void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
                return;
            IBackButtonListener[] current = listeners.ToArray();
            for (int i = current.Length - 1; i >= 0; i--)
            {
                if (current[i].HandleBackButtonPress())
                    return;
            }
        }
    }
}
