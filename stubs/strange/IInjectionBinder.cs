// Stand-in for StrangeIoC (injector): IInjectionBinder, the type-to-instance map of a context.
namespace strange.extensions.injector.api
{
    public interface IInjectionBinder
    {
        IInjector injector { get; }
        IInjectionBinding Bind<T>();
        T GetInstance<T>();
    }
}
