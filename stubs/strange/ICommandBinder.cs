// Stand-in for StrangeIoC (commands): ICommandBinder, maps a signal type to the commands its dispatch runs.
namespace strange.extensions.command.api
{
    public interface ICommandBinder
    {
        ICommandBinding Bind<T>();
    }
}
