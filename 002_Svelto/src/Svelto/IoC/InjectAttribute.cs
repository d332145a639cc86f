/*
 * Marks a property or field (of any access, on the class or a base class) that the container fills
 * with the object bound to its type when it builds or injects the instance holding it.
 */
namespace Svelto.IoC {
    using System;

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class InjectAttribute : Attribute {
    }
}
