/*
 * IoC container. Bind<C>() starts a binding of the contract C and the binder completes it: AsSingle
 * serves one instance per implementing class (so two contracts bound to the same class share it),
 * AsSingle(instance) serves the given object, ToFactory a new object from the provider on each
 * Build. The object served is injected the first time it is built: every [Inject] property or
 * field, declared on its class or a base class and of any access, receives the object bound to its
 * type (members whose type is not bound keep their value), then a ControllerBase gets
 * OnDependenciesInjected. Inject does the same for an object made elsewhere. Build of a contract
 * that is not bound throws. The container is bound to IContainer itself.
 */
namespace Svelto.IoC {
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public class Container : IContainer {
        public Container() {
            Bind<IContainer>().AsSingle<Container>(this);
        }

        public IBinder<TContractor> Bind<TContractor>() {
            Binder<TContractor> binder = new Binder<TContractor>();
            binder.Bind<TContractor>(this);
            return binder;
        }

        public TContractor Build<TContractor>() where TContractor : class {
            return (TContractor)Build(typeof(TContractor));
        }

        public void Release<TContractor>() where TContractor : class {
            Binding binding;
            if (_bindings.TryGetValue(typeof(TContractor), out binding) && binding.implementation != null)
                _singletons.Remove(binding.implementation);
        }

        public TContractor Inject<TContractor>(TContractor instance) {
            InjectMembers(instance);
            return instance;
        }

        /// <summary>
        /// Called with each object the container has just built and injected.
        /// </summary>
        protected virtual void OnInstanceBuilt(object instance) {
        }

        internal void Register(Type contract, Binding binding) {
            _bindings[contract] = binding;
        }

        object Build(Type contract) {
            Binding binding;
            if (!_bindings.TryGetValue(contract, out binding))
                throw new InvalidOperationException("Svelto.IoC: no binding for " + contract);

            if (binding.provider != null)
                return Built(binding.provider.Create());

            if (binding.instance != null) {
                if (!binding.instanceInjected) {
                    binding.instanceInjected = true;
                    Built(binding.instance);
                }
                return binding.instance;
            }

            object single;
            if (!_singletons.TryGetValue(binding.implementation, out single)) {
                single = Activator.CreateInstance(binding.implementation);
                // stored before its members are injected, so that two singletons may inject each other
                _singletons[binding.implementation] = single;
                Built(single);
            }
            return single;
        }

        object Built(object instance) {
            InjectMembers(instance);
            OnInstanceBuilt(instance);
            return instance;
        }

        void InjectMembers(object instance) {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            for (Type type = instance.GetType(); type != null; type = type.BaseType) {
                foreach (PropertyInfo property in type.GetProperties(flags))
                    if (property.IsDefined(typeof(InjectAttribute), true) && _bindings.ContainsKey(property.PropertyType))
                        property.SetValue(instance, Build(property.PropertyType), null);

                foreach (FieldInfo field in type.GetFields(flags))
                    if (field.IsDefined(typeof(InjectAttribute), true) && _bindings.ContainsKey(field.FieldType))
                        field.SetValue(instance, Build(field.FieldType));
            }

            if (instance is ControllerBase)
                (instance as ControllerBase).OnDependenciesInjected();
        }

        readonly Dictionary<Type, Binding> _bindings = new Dictionary<Type, Binding>();
        readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        internal sealed class Binding {
            public Type implementation;
            public object instance;
            public bool instanceInjected;
            public IProvider provider;
        }

        sealed class Binder<Contractor> : IBinder<Contractor> {
            public void Bind<ToBind>(Container container) {
                _container = container;
                _contract = typeof(ToBind);
            }

            public void AsSingle() {
                _container.Register(_contract, new Binding { implementation = typeof(Contractor) });
            }

            public void AsSingle<T>(T istance) where T : class, Contractor {
                _container.Register(_contract, new Binding { instance = istance });
            }

            public void AsSingle<T>() where T : Contractor, new() {
                _container.Register(_contract, new Binding { implementation = typeof(T) });
            }

            public void ToFactory<T>(IProvider provider) where T : IProvider, Contractor {
                _container.Register(_contract, new Binding { provider = provider });
            }

            Container _container;
            Type _contract;
        }
    }
}
