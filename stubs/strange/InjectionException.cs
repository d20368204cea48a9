// Stand-in for StrangeIoC (injector): InjectionException, thrown when an injected member has no binding.
using System;

namespace strange.extensions.injector.api
{
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message)
        {
        }
    }
}
