// Stand-in for the TabTale SDK: only the namespace TabTale.Plugins.Ilrd is imported by src (nothing from it is used)
namespace TabTale.Plugins.Ilrd
{
    // Placeholder so that `using TabTale.Plugins.Ilrd;` compiles; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
