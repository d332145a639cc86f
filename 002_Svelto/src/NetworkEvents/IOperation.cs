/*
 * Network operation that maps request bytes to response bytes.
 */
namespace NetworkEvents {
    public interface IOperation {
        
        byte[] Execute(byte[] data);
    }
}
