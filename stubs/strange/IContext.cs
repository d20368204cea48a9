// Stand-in for StrangeIoC (context): IContext, what a ContextView holds and what views register with.
namespace strange.extensions.context.api
{
    public interface IContext
    {
        void Start();
        void AddView(object view);
    }
}
