// Stand-in for UospSdkGui (third-party SDK GUI): only the namespace UospSdkGui is imported by src (nothing from it is used)
namespace UospSdkGui
{
    // Placeholder so that `using UospSdkGui;` compiles; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
