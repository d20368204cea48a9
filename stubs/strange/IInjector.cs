// Stand-in for StrangeIoC (injector): IInjector, fills the [Inject] members of an object.
namespace strange.extensions.injector.api
{
    public interface IInjector
    {
        object Inject(object target);
    }
}
