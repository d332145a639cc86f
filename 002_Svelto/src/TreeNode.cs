/// <summary>
/// A node holding Cube data that keeps two lists: children, filled only through AddChild, and
/// dependents, which SetParent maintains on the parent's side. SetParent also sets this node's
/// depth to one more than the parent's, and UpdateDepth repeats that step for this node alone. The
/// active, dirty and pinned flags are public and are not read by the node itself.
/// </summary>
internal sealed class TreeNode
{
	private Svelto.DataStructures.FasterList<TreeNode> _Children;

	private Svelto.DataStructures.FasterList<TreeNode> _Dependents;

	private TreeNode _Parent;

	public Cube Data;

	public bool IsActive;

	public bool IsDirty;

	public bool IsPinned;

	private int _Level;

	public TreeNode()
	{
		this._Dependents = new Svelto.DataStructures.FasterList<TreeNode>(CubeFaceExtensions.GetFaceCount());
		this._Children = new Svelto.DataStructures.FasterList<TreeNode>(CubeFaceExtensions.GetFaceCount());
	}

	public TreeNode GetParent()
	{
		return this._Parent;
	}

	public void SetParent(TreeNode value)
	{
		if (this._Parent != null)
		{
			// Leaving the old parent removes this node from that parent's dependents before the
			// new link is made.
			this._Parent.RemoveDependent(this);
		}
		this._Parent = value;
		if (this._Parent != null)
		{
			// A null parent leaves the stored depth unchanged.
			this.SetDepth(this._Parent.GetDepth() + 1);
			this._Parent.AddDependent(this);
		}
	}

	public int GetDepth()
	{
		return this._Level;
	}

	private void SetDepth(int value)
	{
		this._Level = value;
	}

	public void AddChild(TreeNode child)
	{
		this._Children.Add(child);
	}

	public void RemoveChild(TreeNode child)
	{
		// Removes the node from both lists, so a child that was also a dependent is dropped from
		// each.
		this._Children.UnorderredRemove(child);
		this._Dependents.UnorderredRemove(child);
	}

	public void DetachChildren()
	{
		for (int i = this._Children.Count - 1; i >= 0; i--)
		{
			// Iterates backward and asks each child to drop this node from the child's own lists;
			// this node's child list is left as it is.
			this._Children[i].RemoveChild(this);
		}
	}

	public Svelto.DataStructures.FasterList<TreeNode> GetChildren()
	{
		return this._Children;
	}

	public Svelto.DataStructures.FasterList<TreeNode> GetDependents()
	{
		return this._Dependents;
	}

	public void UpdateDepth()
	{
		if (this._Parent != null)
		{
			// Only this node's level changes; dependents keep their stored levels until their own
			// UpdateDepth runs.
			this.SetDepth(this._Parent.GetDepth() + 1);
		}
	}

	public void AddDependent(TreeNode dependent)
	{
		this._Dependents.Add(dependent);
	}

	public void RemoveDependent(TreeNode dependent)
	{
		this._Dependents.UnorderredRemove(dependent);
	}
}
