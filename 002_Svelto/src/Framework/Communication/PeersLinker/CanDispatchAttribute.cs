/*
 * Marks a dispatcher peer's type with a notification type it dispatches.
 */
using System;

namespace Framework.Communication.PeersLinker {
    
    
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class CanDispatchAttribute : Attribute {
        
        public CanDispatchAttribute(Type notificationType) {
            this.notificationType = notificationType;
        }
        
        public Type notificationType { get; private set; }
    }
}
