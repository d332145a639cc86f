/*
 * Dependency container: Bind starts a binding, Build and Release handle a contract type, and
 * Inject fills an existing instance and returns it.
 */
namespace Svelto.IoC {
    public interface IContainer {
        IBinder<TContractor> Bind<TContractor>();

        TContractor Build<TContractor>() where TContractor : class;

        void Release<TContractor>() where TContractor : class;

        TContractor Inject<TContractor>(TContractor instance);
    }
}
