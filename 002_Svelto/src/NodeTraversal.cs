/*
 * Collects every cube reachable from a start node using an iterative depth-first walk. It uses
 * static buffers and the nodes' IsDirty flag as the visited marker. The flags are cleared again
 * before returning. The returned list is the shared static buffer, so it is overwritten by the
 * next call.
 */
using System.Collections.Generic;
using Svelto.DataStructures;

internal sealed class NodeTraversal
{
	public TreeNode startNode;
	
	public BoundsColliderSpawner context;
	
	static FasterList<Cube> _reachedCubes = new FasterList<Cube>();
	
	static FasterList<TreeNode> _visitedNodes = new FasterList<TreeNode>();
	
	static Stack<TreeNode> _pendingNodes = new Stack<TreeNode>();
	
	/// <summary>
	/// Adds a one-way link, so b is reachable from a but not the other way round.
	/// </summary>
	public static void Connect(TreeNode a, TreeNode b)
	{
		a.AddChild(b);
	}
	
	public static void ConnectBoth(TreeNode a, TreeNode b)
	{
		a.AddChild(b);
		b.AddChild(a);
	}
	
	public FasterList<Cube> Traverse()
	{
		return CollectReachable(startNode);
	}
	
	/// <summary>
	/// Marks the start node before pushing it so that it is never queued twice.
	/// </summary>
	public static FasterList<Cube> CollectReachable(TreeNode a)
	{
		_reachedCubes.Clear();
		a.IsDirty = true;
		_pendingNodes.Push(a);
		_visitedNodes.Add(a);
		while (_pendingNodes.Count > 0)
		{
			TreeNode node = _pendingNodes.Pop();
			_reachedCubes.Add(node.Data);
			FasterList<TreeNode> children = node.GetChildren();
			// Children are pushed in reverse, so the first child is popped and visited first.
			for (int i = children.Count - 1; i >= 0; i--)
			{
				TreeNode child = children[i];
				if (!child.IsDirty)
				{
					child.IsDirty = true;
					_pendingNodes.Push(child);
					_visitedNodes.Add(child);
				}
			}
		}
		// Clears the visited marks so the next traversal starts from clean flags.
		for (int j = _visitedNodes.Count - 1; j >= 0; j--)
		{
			_visitedNodes[j].IsDirty = false;
		}
		_visitedNodes.Clear();
		return _reachedCubes;
	}
}
