/*
 * Marks a command-factory peer's type with a notification type it listens for.
 */
using System;

namespace Framework.Communication.PeersLinker {
    
    
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class CanListenAttribute : Attribute {
        
        public CanListenAttribute(Type notificationType) {
            this.notificationType = notificationType;
        }
        
        public Type notificationType { get; private set; }
    }
}
