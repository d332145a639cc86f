/// <summary>
/// Finds which cubes lose their link to the rest of a node tree when cubes are taken out, and
/// re-parents the ones that can be kept. Removed nodes are flagged active. A breadth-first search
/// then starts from each of their neighbours and looks for a node whose ancestor chain is clear.
/// When one is found, the search path is re-parented onto it and depths are refreshed; otherwise
/// every visited node is reported as detached. The search state, the pooled search nodes and the
/// returned list are static, so all instances share them and the next call clears the returned
/// list.
/// </summary>
internal sealed class CubeGraphPartitioner
{
	/// <summary>
	/// Every removed cube is marked before any search runs, so no search can reattach through
	/// another removed cube.
	/// </summary>
	public Svelto.DataStructures.FasterList<Cube> SplitCubeGroups(Svelto.DataStructures.FasterList<Cube> cubes)
	{
		CubeGraphPartitioner.detachedCubes.Clear();
		Svelto.DataStructures.FasterList<TreeNode> roots = this.MarkRoots(cubes);
		for (int i = roots.Count - 1; i >= 0; i--)
		{
			this.ReconnectChildren(roots[i]);
		}
		return CubeGraphPartitioner.detachedCubes;
	}

	public Svelto.DataStructures.FasterList<Cube> GetCubesSplitBy(Cube cube)
	{
		CubeGraphPartitioner.detachedCubes.Clear();
		// Marking the removed node active keeps it out of the search and out of every anchor's
		// ancestor chain.
		TreeNode node = cube.GetSource();
		node.IsActive = true;
		this.ReconnectChildren(node);
		return CubeGraphPartitioner.detachedCubes;
	}

	private void ReconnectChildren(TreeNode root)
	{
		// IsValidAnchor uses this value: an anchor may not sit deeper than the node being removed.
		this.rootDepth = root.GetDepth();
		Svelto.DataStructures.FasterList<TreeNode> children = root.GetChildren();
		for (int i = children.Count - 1; i >= 0; i--)
		{
			// The root's own parent can appear among its children, and no search starts from it.
			if (children[i] == root.GetParent())
			{
				continue;
			}
			CubeGraphPartitioner.visitedNodes.Clear();
			this.foundAnchor = false;
			CubeGraphPartitioner.searchQueue.Enqueue(CubeGraphPartitioner.RentSearchNode(children[i], null));
			while (!this.foundAnchor && CubeGraphPartitioner.searchQueue.Count > 0)
			{
				CubeGraphPartitioner.SearchNode searchNode = CubeGraphPartitioner.searchQueue.Dequeue();
				this.foundAnchor |= this.VisitNode(searchNode);
			}
			if (this.foundAnchor)
			{
				// Leftover queue entries are dropped here; their pooled nodes are still in
				// usedNodes and are returned by ReleaseSearchNodes.
				CubeGraphPartitioner.searchQueue.Clear();
			}
			for (int j = 0; j < CubeGraphPartitioner.visitedNodes.Count; j++)
			{
				// Without an anchor the whole reachable set is cut off. Each cube is flagged
				// unconnected and reported, and its node is marked active so that later searches
				// in this call neither enter it nor anchor on it.
				if (!this.foundAnchor)
				{
					CubeGraphPartitioner.visitedNodes[j].Data.IsConnected = false;
					CubeGraphPartitioner.detachedCubes.Add(CubeGraphPartitioner.visitedNodes[j].Data);
					CubeGraphPartitioner.visitedNodes[j].IsActive = true;
				}
				// Dirty only marks membership in the current search, so it is always cleared.
				CubeGraphPartitioner.visitedNodes[j].IsDirty = false;
			}
			CubeGraphPartitioner.ReleaseSearchNodes();
		}
	}

	private bool VisitNode(CubeGraphPartitioner.SearchNode current)
	{
		// A node can be queued twice before it is visited; the second visit is skipped, as are
		// removed or detached nodes.
		if (current.node.IsDirty || current.node.IsActive)
		{
			return false;
		}
		current.node.IsDirty = true;
		CubeGraphPartitioner.visitedNodes.Add(current.node);
		this.children.Clear();
		this.children.AddRange(current.node.GetChildren());
		TreeNode anchor = null;
		// The qualifying neighbour with the smallest depth wins. On ties the reverse scan keeps
		// the first one it meets, which is the highest index.
		int lowestDepth = 2147483647;
		for (int i = this.children.Count - 1; i >= 0; i--)
		{
			TreeNode child = this.children[i];
			if (this.IsValidAnchor(child) && child.GetDepth() < lowestDepth)
			{
				lowestDepth = child.GetDepth();
				anchor = child;
			}
		}
		if (anchor != null)
		{
			this.ReattachPath(anchor, current);
			return true;
		}
		this.EnqueueChildren(this.children, current);
		return false;
	}

	/// <summary>
	/// Makes the found node a child of the anchor, then walks back along the search path so that
	/// each earlier node becomes a child of the later one. For a path A, B, C with anchor X, C gets
	/// parent X, B gets parent C and A gets parent B.
	/// </summary>
	private void ReattachPath(TreeNode anchor, CubeGraphPartitioner.SearchNode searchNode)
	{
		CubeGraphPartitioner.pathNodes.Clear();
		if (searchNode != null)
		{
			searchNode.node.SetParent(anchor);
			while (searchNode.parent != null && searchNode.parent != searchNode)
			{
				CubeGraphPartitioner.pathNodes.Add(searchNode.node);
				searchNode.parent.node.SetParent(searchNode.node);
				searchNode = searchNode.parent;
			}
			CubeGraphPartitioner.pathNodes.Add(searchNode.node);
		}
		for (int i = 0; i < CubeGraphPartitioner.pathNodes.Count; i++)
		{
			this.UpdateDepths(CubeGraphPartitioner.pathNodes[i]);
		}
	}

	private void UpdateDepths(TreeNode start)
	{
		CubeGraphPartitioner.depthQueue.Clear();
		CubeGraphPartitioner.depthQueue.Add(start);
		// A dependent is queued again only while its depth is not one more than this node's, so
		// the walk ends once the depths agree.
		while (CubeGraphPartitioner.depthQueue.Count > 0)
		{
			TreeNode current = CubeGraphPartitioner.depthQueue[0];
			CubeGraphPartitioner.depthQueue.UnorderredRemoveAt(0);
			current.UpdateDepth();
			Svelto.DataStructures.FasterList<TreeNode> dependents = current.GetDependents();
			for (int i = 0; i < dependents.Count; i++)
			{
				if (dependents[i].GetDepth() != current.GetDepth() + 1)
				{
					CubeGraphPartitioner.depthQueue.Add(dependents[i]);
				}
			}
		}
	}

	private void EnqueueChildren(Svelto.DataStructures.FasterList<TreeNode> nodes, CubeGraphPartitioner.SearchNode parent)
	{
		for (int i = nodes.Count - 1; i >= 0; i--)
		{
			if (!nodes[i].IsDirty && !nodes[i].IsActive)
			{
				CubeGraphPartitioner.searchQueue.Enqueue(CubeGraphPartitioner.RentSearchNode(nodes[i], parent));
			}
		}
	}

	private Svelto.DataStructures.FasterList<TreeNode> MarkRoots(Svelto.DataStructures.FasterList<Cube> cubes)
	{
		CubeGraphPartitioner.rootNodes.Clear();
		for (int i = cubes.Count - 1; i >= 0; i--)
		{
			TreeNode node = cubes[i].GetSource();
			node.IsActive = true;
			CubeGraphPartitioner.rootNodes.Add(node);
		}
		return CubeGraphPartitioner.rootNodes;
	}

	private bool IsValidAnchor(TreeNode node)
	{
		// Example: with a removed node at depth 3, a neighbour at depth 2 can qualify but one at
		// depth 4 cannot. The neighbour must also reach a null parent without passing any dirty or
		// active node.
		if (node.GetDepth() > this.rootDepth)
		{
			return false;
		}
		while (node != null)
		{
			if (node.IsDirty || node.IsActive)
			{
				return false;
			}
			node = node.GetParent();
		}
		return true;
	}

	private static CubeGraphPartitioner.SearchNode RentSearchNode(TreeNode node, CubeGraphPartitioner.SearchNode parent)
	{
		// Pooled search nodes are reused. Each rented node is also pushed onto usedNodes so that
		// ReleaseSearchNodes can return it.
		if (CubeGraphPartitioner.nodePool.Count > 0)
		{
			CubeGraphPartitioner.SearchNode pooled = CubeGraphPartitioner.nodePool.Pop();
			pooled.Reset(node, parent);
			CubeGraphPartitioner.usedNodes.Push(pooled);
			return pooled;
		}
		CubeGraphPartitioner.SearchNode created = new CubeGraphPartitioner.SearchNode(node, parent);
		CubeGraphPartitioner.usedNodes.Push(created);
		return created;
	}

	private static void ReleaseSearchNodes()
	{
		CubeGraphPartitioner.usedCount = CubeGraphPartitioner.usedNodes.Count;
		for (int i = CubeGraphPartitioner.usedCount - 1; i >= 0; i--)
		{
			CubeGraphPartitioner.nodePool.Push(CubeGraphPartitioner.usedNodes.Pop());
		}
	}

	private int rootDepth;
	private bool foundAnchor;
	private Svelto.DataStructures.FasterList<TreeNode> children = new Svelto.DataStructures.FasterList<TreeNode>();
	private static Svelto.DataStructures.FasterList<TreeNode> visitedNodes = new Svelto.DataStructures.FasterList<TreeNode>();
	private static Svelto.DataStructures.FasterList<Cube> detachedCubes = new Svelto.DataStructures.FasterList<Cube>();
	private static System.Collections.Generic.Queue<CubeGraphPartitioner.SearchNode> searchQueue = new System.Collections.Generic.Queue<CubeGraphPartitioner.SearchNode>();
	private static Svelto.DataStructures.FasterList<TreeNode> depthQueue = new Svelto.DataStructures.FasterList<TreeNode>();
	private static System.Collections.Generic.Stack<CubeGraphPartitioner.SearchNode> nodePool = new System.Collections.Generic.Stack<CubeGraphPartitioner.SearchNode>();
	private static System.Collections.Generic.Stack<CubeGraphPartitioner.SearchNode> usedNodes = new System.Collections.Generic.Stack<CubeGraphPartitioner.SearchNode>();
	private static readonly Svelto.DataStructures.FasterList<TreeNode> pathNodes = new Svelto.DataStructures.FasterList<TreeNode>();
	private static readonly Svelto.DataStructures.FasterList<TreeNode> rootNodes = new Svelto.DataStructures.FasterList<TreeNode>();
	private static int usedCount;

	private sealed class SearchNode
	{
		public SearchNode(TreeNode node, CubeGraphPartitioner.SearchNode parent)
		{
			this.Reset(node, parent);
		}

		public void Reset(TreeNode node, CubeGraphPartitioner.SearchNode parent)
		{
			this.node = node;
			this.parent = parent;
		}

		public TreeNode node;
		public CubeGraphPartitioner.SearchNode parent;
	}
}
