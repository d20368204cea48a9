// Stand-in for LinqTools (third-party LINQ helpers): only the namespace LinqTools is imported by src (nothing from it is used)
namespace LinqTools
{
    // Placeholder so that `using LinqTools;` compiles; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
