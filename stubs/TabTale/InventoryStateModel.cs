// Stand-in for the TabTale framework: InventoryStateModel, the items the player owns (bought); empty unless a test adds one.
using System.Collections.Generic;

namespace TabTale
{
    public class InventoryStateModel
    {
        public readonly List<string> items = new List<string>();

        public bool HasItem(string itemId)
        {
            return items.Contains(itemId);
        }
    }
}
