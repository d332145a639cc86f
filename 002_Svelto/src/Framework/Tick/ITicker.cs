/*
 * Registry that adds and removes ITickable objects to be ticked.
 */
namespace Framework.Tick {
    
    
    public interface ITicker {
        
        void Add(ITickable tickable);
        
        void Remove(ITickable tickable);
    }
}
