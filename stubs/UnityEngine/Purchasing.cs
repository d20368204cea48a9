// Stand-in for UnityEngine.Purchasing (Unity IAP): only the namespace is imported by src (nothing from it is used)
namespace UnityEngine.Purchasing
{
    // Placeholder so that `using UnityEngine.Purchasing;` compiles; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
