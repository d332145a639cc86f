/// <summary>
/// Keeps a list of cubes found to be unconnected and tells listeners when cubes split off or merge
/// back. When the registry adds a cube, it is linked to connected neighbours, and the connection
/// spreads through unconnected ones, which raises the merged event. When the registry removes a
/// cube, CubeGraphPartitioner reports which cubes were cut off; they join the list and the updated
/// event is raised. A driving seat starts the spread. The list is cleared when a menu closes on the
/// robot shop screen and when a sale completes.
/// </summary>
internal sealed class CubeGroupTracker : ControllerBase
{
	public CubeGroupTracker()
	{
		cubeGroup = new Svelto.DataStructures.FasterList<Cube>();
		mergedCubes = new Svelto.DataStructures.FasterList<Cube>();
		splitCubes = new Svelto.DataStructures.FasterList<Cube>();
		partitioner = new CubeGraphPartitioner();
		// No-op starting delegates let both events be invoked without null checks.
		onGroupUpdated = delegate(Svelto.DataStructures.FasterList<Cube> cubes)
		{
		};
		onGroupMerged = delegate(Svelto.DataStructures.FasterList<Cube> cubes)
		{
		};
	}
	/// <summary>
	/// Synchronized locks on this instance, so concurrent listener changes do not race.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddGroupUpdatedListener(System.Action<Svelto.DataStructures.FasterList<Cube>> listener)
	{
		onGroupUpdated += listener;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveGroupUpdatedListener(System.Action<Svelto.DataStructures.FasterList<Cube>> listener)
	{
		onGroupUpdated -= listener;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddGroupMergedListener(System.Action<Svelto.DataStructures.FasterList<Cube>> listener)
	{
		onGroupMerged += listener;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveGroupMergedListener(System.Action<Svelto.DataStructures.FasterList<Cube>> listener)
	{
		onGroupMerged -= listener;
	}

	public void OnDependenciesInjected()
	{
		this.Registry.AddCubeAddedListener(delegate(Cube cube)
		{
			if (cube.GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
			{
				this.drivingSeat = cube;
			}
			this.OnCubeAdded(cube);
			if (this.mergedCubes.Count > 0)
			{
				this.onGroupMerged.Invoke(this.mergedCubes);
			}
		});
		this.Registry.AddCubeRemovedListener(delegate(Cube cube)
		{
			if (cube.GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
			{
				this.drivingSeat = null;
			}
			this.OnCubeRemoved(cube);
			if (this.splitCubes.Count > 0)
			{
				this.onGroupUpdated.Invoke(this.splitCubes);
			}
		});
		this.Navigation.AddMenuClosedListener(delegate()
		{
			if (this.Navigation.GetOpenScreen() == GuiScreens.RobotShop)
			{
				this.ClearGroup();
			}
		});
		this.GameFlow.AddSellCompleteListener(new System.Action(this.ClearGroup));
	}

	public Svelto.DataStructures.FasterList<Cube> GetCubeGroup()
	{
		return this.cubeGroup;
	}

	public void SetCubeGroup(Cube seat, Svelto.DataStructures.FasterList<Cube> cubes)
	{
		// The caller's list is stored, not copied, so ClearGroup later empties that same list.
		this.cubeGroup = cubes;
		this.drivingSeat = seat;
		if (this.cubeGroup.Count > 0)
		{
			this.onGroupUpdated.Invoke(this.cubeGroup);
		}
	}

	public void ClearGroup()
	{
		this.cubeGroup.Clear();
		this.drivingSeat = null;
	}

	private void OnCubeRemoved(Cube cube)
	{
		cube.GetSource().DetachChildren();
		this.splitCubes.Clear();
		this.mergedCubes.Clear();
		if (cube.IsConnected)
		{
			// From here splitCubes is the partitioner's shared static list, so the Clear calls in
			// later events also empty that list.
			this.splitCubes = this.partitioner.GetCubesSplitBy(cube);
			for (int i = 0; i < this.splitCubes.Count; i++)
			{
				this.splitCubes[i].GetSource().DetachChildren();
			}
			// The seat is never reported as split. If it was cut off, it is taken back out of the
			// list, flagged connected again and made inactive, so later searches can anchor on it.
			if (this.drivingSeat != null && !this.drivingSeat.IsConnected)
			{
				this.splitCubes.UnorderredRemove(this.drivingSeat);
				this.drivingSeat.IsConnected = true;
				this.drivingSeat.GetSource().IsActive = false;
			}
			this.cubeGroup.AddRange(this.splitCubes);
		}
		this.cubeGroup.UnorderredRemove(cube);
	}

	private void OnCubeAdded(Cube cube)
	{
		CubeGroupTracker.pendingNodes.Clear();
		this.splitCubes.Clear();
		this.mergedCubes.Clear();
		// A new seat marks itself connected, and the spread starts from its node.
		if (cube.GetData().cubeType == CubeTypeID.DrivingSeatCubeID)
		{
			CubeGroupTracker.pendingNodes.Enqueue(cube.GetSource());
			cube.IsConnected = true;
			this.PropagateConnection(CubeGroupTracker.pendingNodes);
		}
		else
		{
			this.ConnectCube(cube);
		}
	}

	private void ConnectCube(Cube cube)
	{
		System.Collections.Generic.List<TreeNode> connectedNeighbours = new System.Collections.Generic.List<TreeNode>();
		TreeNode node = cube.GetSource();
		int face;
		// Each face is tried. Connected neighbours are linked both ways, and unconnected ones are
		// queued for PropagateConnection.
		for (face = 0; face < CubeFaceExtensions.GetFaceCount(); face++)
		{
			Cube neighbour = this.GetNeighbour(node, (CubeFace)face);
			if (neighbour != null)
			{
				TreeNode neighbourNode = neighbour.GetSource();
				if (neighbourNode.Data.IsConnected)
				{
					connectedNeighbours.Add(neighbourNode);
					NodeTraversal.Connect(node, neighbourNode);
					NodeTraversal.Connect(neighbourNode, node);
				}
				else
				{
					CubeGroupTracker.pendingNodes.Enqueue(neighbourNode);
				}
			}
		}
		// With no connected neighbour, the cube joins the list and is reported at once as a
		// one-cube list. The queued neighbours wait until the next add clears them.
		if (connectedNeighbours.Count == 0)
		{
			this.cubeGroup.Add(cube);
			this.splitCubes.Add(cube);
			this.onGroupUpdated.Invoke(this.splitCubes);
			return;
		}
		node.Data.IsConnected = true;
		node.SetParent(connectedNeighbours[0]);
		node.IsActive = false;
		this.PropagateConnection(CubeGroupTracker.pendingNodes);
	}

	private void PropagateConnection(System.Collections.Generic.Queue<TreeNode> queue)
	{
		System.Collections.Generic.HashSet<TreeNode> queued = new System.Collections.Generic.HashSet<TreeNode>();
		while (queue.Count > 0)
		{
			TreeNode node = queue.Dequeue();
			bool attached = false;
			for (int i = 0; i < CubeFaceExtensions.GetFaceCount(); i++)
			{
				Cube neighbour = this.GetNeighbour(node, (CubeFace)i);
				if (neighbour != null)
				{
					TreeNode neighbourNode = neighbour.GetSource();
					if (neighbourNode.Data.IsConnected)
					{
						// A node attaches to the first connected neighbour it finds: it is flagged
						// connected, taken off the list, recorded as merged and parented there. It
						// is still linked both ways with every connected neighbour.
						if (!attached)
						{
							node.Data.IsConnected = true;
							node.IsActive = false;
							this.cubeGroup.UnorderredRemove(node.Data);
							this.mergedCubes.Add(node.Data);
							node.SetParent(neighbourNode);
							attached = true;
						}
						NodeTraversal.Connect(node, neighbourNode);
						NodeTraversal.Connect(neighbourNode, node);
					}
					else if (!queued.Contains(neighbourNode))
					{
						queued.Add(neighbourNode);
						queue.Enqueue(neighbourNode);
					}
				}
			}
		}
	}

	private Cube GetNeighbour(TreeNode node, CubeFace face)
	{
		Cube cube = node.Data;
		// The face direction is rotated by the cube's orientation and added to its position to
		// find the next cell; for example, a +Z face with no rotation looks one step along +Z. The
		// neighbour counts only if its face pointing back passes IsSelectableNormal.
		if (cube.IsFaceFree(face))
		{
			UnityEngine.Vector3 faceDirection = CubeGeometry.FaceToDirection(face).ToVector3();
			UnityEngine.Vector3 direction = CubeOrientationState.GetOrientation(cube.Slot) * faceDirection;
			Byte3 neighbourPosition = cube.Position + new Byte3(direction);
			Cell cell = this.SpatialLookup.GetBlockAtIndex(neighbourPosition);
			if (cell != null)
			{
				try
				{
					Cube neighbour = cell.GetCube();
					if (CubeFaceExtensions2.IsSelectableNormal(neighbour.GetData(), CubeOrientationState.GetOrientation(neighbour.Slot), -direction))
					{
						return neighbour;
					}
				}
				catch (System.Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}
		}
		return null;
	}

	private Cube drivingSeat;
	private Svelto.DataStructures.FasterList<Cube> cubeGroup;
	private Svelto.DataStructures.FasterList<Cube> mergedCubes;
	private Svelto.DataStructures.FasterList<Cube> splitCubes;
	private CubeGraphPartitioner partitioner;
	private System.Action<Svelto.DataStructures.FasterList<Cube>> onGroupUpdated;
	private System.Action<Svelto.DataStructures.FasterList<Cube>> onGroupMerged;
	private static readonly System.Collections.Generic.Queue<TreeNode> pendingNodes = new System.Collections.Generic.Queue<TreeNode>();

	[Svelto.IoC.Inject]
	internal CubeRegistry Registry { private get; set; }

	[Svelto.IoC.Inject]
	internal ChunkStorage SpatialLookup { private get; set; }

	[Svelto.IoC.Inject]
	internal SellRobotController GameFlow { private get; set; }

	[Svelto.IoC.Inject]
	internal GuiScreenManager Navigation { private get; set; }
}
