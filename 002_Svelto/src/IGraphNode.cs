/*
 * Graph node that exposes its neighbours of type T through a visitor callback.
 */
using System;

public interface IGraphNode<T>
{
    void VisitNeighbours(Action<T> onVisiting);
}
