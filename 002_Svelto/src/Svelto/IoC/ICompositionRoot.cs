/*
 * Exposes the root IContainer through a read-only property.
 */
namespace Svelto.IoC {
    
    
    public interface ICompositionRoot {
        IContainer container { get; }
    }
}
