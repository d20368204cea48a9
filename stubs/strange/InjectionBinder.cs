// Stand-in for StrangeIoC (injector): InjectionBinder, the binder and injector of a context ([Inject] properties and fields).
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    public class InjectionBinder : IInjectionBinder, IInjector
    {
        private readonly Dictionary<Type, InjectionBinding> bindings = new Dictionary<Type, InjectionBinding>();
        private readonly InjectionBinder crossContextBinder;

        // crossContextBinder: the first context's binder, whose CrossContext() bindings this one can also see (null for the first context).
        public InjectionBinder(InjectionBinder crossContextBinder)
        {
            this.crossContextBinder = crossContextBinder;
        }

        public IInjector injector
        {
            get { return this; }
        }

        public IInjectionBinding Bind<T>()
        {
            InjectionBinding binding = new InjectionBinding(typeof(T));
            bindings[typeof(T)] = binding;
            return binding;
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T));
        }

        public object GetInstance(Type type)
        {
            InjectionBinding binding = GetBinding(type);
            if (binding == null)
                throw new InjectionException("InjectionException: no binding for " + type.FullName);
            if (binding.hasValue)
            {
                if (!binding.injected)
                {
                    binding.injected = true;
                    Inject(binding.value);
                }
                return binding.value;
            }
            // Only the parameterless constructor is used here; strange can also inject constructor
            // arguments.
            if (!binding.singleton)
                return Inject(Activator.CreateInstance(binding.concrete));
            // the singleton is stored before it is injected, so members that refer back to it get the same instance
            binding.value = Activator.CreateInstance(binding.concrete);
            binding.hasValue = true;
            binding.injected = true;
            return Inject(binding.value);
        }

        public object Inject(object target)
        {
            return Inject(target, null, null);
        }

        internal bool HasBinding(Type type)
        {
            return GetBinding(type) != null;
        }

        // Fills every [Inject] property and field of target; a member whose type is one of payloadTypes gets the matching payload value.
        internal object Inject(object target, Type[] payloadTypes, object[] payload)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (PropertyInfo property in t.GetProperties(flags))
                {
                    MethodInfo setter = property.GetSetMethod(true);
                    if (setter == null || setter.GetBaseDefinition().DeclaringType != t || !property.IsDefined(typeof(InjectAttribute), true))
                        continue;
                    property.SetValue(target, Resolve(property.PropertyType, payloadTypes, payload));
                }
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (field.IsDefined(typeof(InjectAttribute), true))
                        field.SetValue(target, Resolve(field.FieldType, payloadTypes, payload));
                }
            }
            // No [PostConstruct] methods are run here, unlike strange, which calls them after
            // injection.
            return target;
        }

        private object Resolve(Type type, Type[] payloadTypes, object[] payload)
        {
            if (payloadTypes != null)
            {
                int index = Array.IndexOf(payloadTypes, type);
                if (index >= 0)
                    return payload[index];
            }
            return GetInstance(type);
        }

        private InjectionBinding GetBinding(Type type)
        {
            InjectionBinding binding;
            if (bindings.TryGetValue(type, out binding))
                return binding;
            if (crossContextBinder != null)
            {
                binding = crossContextBinder.GetBinding(type);
                if (binding != null && binding.crossContext)
                    return binding;
            }
            return null;
        }
    }
}
