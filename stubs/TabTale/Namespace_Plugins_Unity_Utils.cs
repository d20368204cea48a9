// Stand-in for the TabTale SDK: only the namespace TabTale.Plugins.Unity.Utils is imported by src (nothing from it is used)
namespace TabTale.Plugins.Unity.Utils
{
    // Placeholder so that `using TabTale.Plugins.Unity.Utils;` compiles; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
