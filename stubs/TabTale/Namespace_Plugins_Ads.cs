// Stand-in for the TabTale SDK: only the namespace TabTale.Plugins.Ads is imported by src (nothing from it is used)
namespace TabTale.Plugins.Ads
{
    // Placeholder so that `using TabTale.Plugins.Ads;` compiles; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
