// Stand-in for the TabTale framework: AppModalHandle, a modal popup made from a Resources prefab.
namespace TabTale
{
    public class AppModalHandle : IModalHandle
    {
        public readonly string prefabPath;
        public readonly IModalMaskType maskType;

        public AppModalHandle(string prefabPath, IModalMaskType maskType = IModalMaskType.Masked)
        {
            this.prefabPath = prefabPath;
            this.maskType = maskType;
        }
    }
}
