/*
 * Predicate delegate that tests two values of type T and returns a bool.
 */
namespace Wintellect.PowerCollections {
    
    
    public delegate bool BinaryPredicate<T>(T item1, T item2);
}
