/*
 * Breadth-first walk from a root. Each reachable node goes once to OnNodeProcessed in queue order,
 * and each newly found node goes with the node that found it to OnNeighbourProcessed.
 */
using System;
using System.Collections.Generic;

public sealed class GraphTraversalUtility
{
	public static void Traverse<NodeType>( NodeType root, Action<NodeType> OnNodeProcessed, Action<NodeType, NodeType> OnNeighbourProcessed ) where NodeType : IGraphNode<NodeType>
	{
		var processQueue = new Queue<NodeType>();
		// Acts only as a visited set; nodes are marked when queued, so cycles and repeat sightings
		// are skipped.
		var processedSet = new Dictionary<NodeType, bool>();
		processQueue.Enqueue( root );
		processedSet.Add( root, false );

		while( processQueue.Count > 0 )
		{
			var node = processQueue.Dequeue();
			OnNodeProcessed( node );

			node.VisitNeighbours( delegate( NodeType n )
			{
				if( !processedSet.ContainsKey( n ) )
				{
					processedSet.Add( n, false );
					OnNeighbourProcessed( node, n );
					processQueue.Enqueue( n );
				}
			} );
		}
	}
}
