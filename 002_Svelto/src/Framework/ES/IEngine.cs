/*
 * Engine that declares the component types it accepts and receives components as they are added
 * and removed.
 */
using System;

namespace Framework.ES {
    
    
    public interface IEngine {
        
        Type[] AcceptedComponents();
        
        void Add(IComponent obj);
        
        void Remove(IComponent obj);
    }
}
