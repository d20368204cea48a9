// Stand-in for the TabTale framework: TabTale.Inject, the same injection mark as StrangeIoC's global [Inject].
namespace TabTale
{
    public class InjectAttribute : global::InjectAttribute
    {
    }
}
