/*
 * Update tick that receives the elapsed seconds as a float.
 */
namespace Framework.Tick {
    
    
    public interface ITickable {
        
        void Tick(float deltaSec);
    }
}
