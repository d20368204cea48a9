// Stand-in for StrangeIoC (injector): IInjectionBinding, one binding, configured by chained calls.
namespace strange.extensions.injector.api
{
    public interface IInjectionBinding
    {
        IInjectionBinding To<T>();
        IInjectionBinding ToSingleton();
        IInjectionBinding ToValue(object value);
        IInjectionBinding CrossContext();
    }
}
