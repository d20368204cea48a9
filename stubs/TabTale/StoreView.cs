// Stand-in for the TabTale framework: StoreView, the store popup's purchase entry; billing is not here, so a purchase answers unpaid and nothing is bought.
using UnityEngine;

namespace TabTale
{
    public class StoreView : MonoBehaviour
    {
        // Asks the store to buy the product with that store id; the stand-in store answers unpaid (false).
        public bool Purchase(string productId)
        {
            return false;
        }
    }
}
