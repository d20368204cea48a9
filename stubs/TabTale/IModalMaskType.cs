// Stand-in for the TabTale framework: IModalMaskType, whether a modal popup has a blocking mask behind it.
namespace TabTale
{
    public enum IModalMaskType
    {
        Masked,
        NonMasked
    }
}
