/*
 * Base class of the items an IPriorityQueue holds.
 */
namespace Svelto.DataStructures {
    public class PriorityQueueNode {
    }
}
