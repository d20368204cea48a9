// Stand-in for Cloth (third-party library namespace, not UnityEngine.Cloth): only the namespace Cloth is imported by src (nothing from it is used)
namespace Cloth
{
    // Placeholder so that `using Cloth;` compiles; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
