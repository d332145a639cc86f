/*
 * Physics-step tick that receives the elapsed seconds as a float.
 */
namespace Framework.Tick {
    
    
    public interface IPhysicallyTickable {
        
        void Tick(float deltaSec);
    }
}
