/*
 * Priority queue of PriorityQueueNode items with double priorities. It supports enqueue, dequeue,
 * reading First, updating the priority of a queued node, removal, membership tests and clearing,
 * and exposes Count and MaxSize.
 */
namespace Svelto.DataStructures {
    using System.Collections;
    using System.Collections.Generic;

    public interface IPriorityQueue<T> : IEnumerable<T>, IEnumerable where T : PriorityQueueNode {
        void Remove(T node);
    
        void UpdatePriority(T node, double priority);
    
        void Enqueue(T node, double priority);
    
        T Dequeue();
    
        T First { get; }
    
        int Count { get; }
    
        int MaxSize { get; }
    
        void Clear();
    
        bool Contains(T node);
    }
    
    }
