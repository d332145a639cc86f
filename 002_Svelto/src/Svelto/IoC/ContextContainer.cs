/*
 * The container of a composition root: a Container that also keeps every object it builds which
 * waits for the framework, and tells them when the context's framework is initialized or
 * destroyed.
 */
namespace Svelto.IoC {
    using System.Collections.Generic;
    using Svelto.Context;

    public sealed class ContextContainer : Container {
        public void NotifyFrameworkInitialized() {
            foreach (IWaitForFrameworkInitialization item in _waitingForInitialization.ToArray())
                item.OnFrameworkInitialized();
        }

        public void NotifyFrameworkDeinitialized() {
            foreach (IWaitForFrameworkDestruction item in _waitingForDestruction.ToArray())
                item.OnFrameworkDestroyed();
        }

        protected override void OnInstanceBuilt(object instance) {
            if (instance is IWaitForFrameworkInitialization)
                _waitingForInitialization.Add(instance as IWaitForFrameworkInitialization);

            if (instance is IWaitForFrameworkDestruction)
                _waitingForDestruction.Add(instance as IWaitForFrameworkDestruction);
        }

        readonly List<IWaitForFrameworkInitialization> _waitingForInitialization = new List<IWaitForFrameworkInitialization>();
        readonly List<IWaitForFrameworkDestruction> _waitingForDestruction = new List<IWaitForFrameworkDestruction>();
    }
}
