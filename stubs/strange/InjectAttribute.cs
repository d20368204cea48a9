// Stand-in for StrangeIoC (injector): the [Inject] attribute marking properties and fields to be filled by the injection binder.
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class InjectAttribute : Attribute
{
}
