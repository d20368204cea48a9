// Stand-in for StrangeIoC (injector): InjectionBinding, what one bound type resolves to (new instance, singleton or value).
using System;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    public class InjectionBinding : IInjectionBinding
    {
        internal Type concrete;
        internal bool singleton;
        internal bool hasValue;
        internal object value;
        internal bool crossContext;
        // a value is injected once, when it is first handed out
        internal bool injected;

        public InjectionBinding(Type type)
        {
            concrete = type;
        }

        public IInjectionBinding To<T>()
        {
            concrete = typeof(T);
            return this;
        }

        public IInjectionBinding ToSingleton()
        {
            singleton = true;
            return this;
        }

        public IInjectionBinding ToValue(object value)
        {
            this.value = value;
            hasValue = true;
            return this;
        }

        public IInjectionBinding CrossContext()
        {
            crossContext = true;
            return this;
        }
    }
}
