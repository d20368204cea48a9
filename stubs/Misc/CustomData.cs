// Stand-in for CustomData (third-party data library): only the namespace CustomData is imported by src (nothing from it is used)
namespace CustomData
{
    // Placeholder so that `using CustomData;` compiles; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
