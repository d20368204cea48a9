// Stand-in for StrangeIoC (commands): ICommandBinding, one signal-to-command binding.
namespace strange.extensions.command.api
{
    public interface ICommandBinding
    {
        ICommandBinding To<T>();
    }
}
