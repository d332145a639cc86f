/*
 * Platoon member status, from Left at 0, which is the default value, to Pending at 4.
 */
namespace Platoon {
    
    
    public enum Status {
        
        Left,
        Leader,
        Accepted,
        Declined,
        Pending,
    }
}
