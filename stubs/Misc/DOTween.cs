// Stand-in for DOTween (Demigiant tweening library): only the namespaces DG and DG.Tweening are imported by src (nothing from them is used)
namespace DG.Tweening
{
    // Placeholder so that `using DG;` and `using DG.Tweening;` compile; src names nothing in this namespace.
    internal static class Placeholder
    {
    }
}
