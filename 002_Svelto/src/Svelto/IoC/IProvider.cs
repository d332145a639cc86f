/*
 * Create returns the built object typed as object, and contract gives the Type it stands for, so
 * users cast the result to that type.
 */
namespace Svelto.IoC {
    using System;

    /// <summary>
    /// All the providers are used in principle to make constructor injection in Svelto
    /// The provider is used to "bradge" the distance between a interface binded
    /// and the corresponding implementation in case the implementation doesn't have a basic public constructor.
    /// Any time a constructor requires a complex instantiation the provider is used.
    /// </summary>
    
    
    public interface IProvider {
        object Create();
        
        Type contract { get; }
    }
}
