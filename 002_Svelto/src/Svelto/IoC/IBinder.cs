/*
 * Second step of a binding after IContainer.Bind: the bound type is served as a single instance, a
 * given object, a new T, or through a provider-backed factory.
 */
namespace Svelto.IoC {
    /// <summary>
    /// a binder is a sort of fluent interface of the container Bind<Contractor> method... kind of meta :)
    /// </summary>
    /// <typeparam name="Contractor"></typeparam>
    
    
    public interface IBinder<Contractor> {
        void AsSingle();

        void AsSingle<T>(T istance) where T : class, Contractor;

        /// <summary>
        /// The new() constraint requires T to have a public parameterless constructor; other types
        /// go through ToFactory with an IProvider.
        /// </summary>
        void AsSingle<T>() where T : Contractor, new();

        void ToFactory<T>(IProvider provider) where T : IProvider, Contractor;

        void Bind<ToBind>(Container container);
    }
}
