// Stand-in for CocoPlay (Coco framework namespace): only the namespace CocoPlay is imported by src (nothing from it is used)
namespace CocoPlay
{
    // Placeholder so that `using CocoPlay;` compiles; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
