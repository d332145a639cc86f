/// <summary>
/// Holds one placed block's physics values, grid spot, slot, name, tint and lock flags, plus a
/// private data record and tree node that only the constructors set. Constructors either copy
/// values from a CubeInstance or keep the field defaults, and LoadFrom later refreshes the same
/// four instance values. Face and direction queries hand the data record, and a transform's
/// rotation where given, to CubeFaceExtensions2. The == operator and GetHashCode go by Position
/// alone, while Equals and SamePosition also require the very same object.
/// </summary>
internal sealed class Cube
{
    public float Drag;
    public int GridX, GridY;
    public Byte3 Position;
    public int Slot;
    public string Name;
    public bool IsPending;
    public bool IsLocked;
    /// <summary>
    /// Health left and full health, in the type's health slots.
    /// </summary>
    public int Health, MaxHealth;
    /// <summary>
    /// Set while a chain of connected cubes links this one to the driving seat.
    /// </summary>
    public bool IsConnected;
    public bool HasAntiGravity;
    /// <summary>
    /// In a battle: damage taken since the chunk's mesh was last updated, damage waiting to be
    /// applied, and the power, reward and bonus points the cube counts for.
    /// </summary>
    public int damage, pendingDamage, powerValue, rewardPoints, bonusPoints;
    public bool IsMirrored;
    private readonly CubeView view = new CubeView();
    public CubeView GetView()
    {
        return view;
    }
    private PersistentCubeData data;
    /// <summary>
    /// Chains to the instance constructor first, so data and physics values are set before the
    /// source node is stored.
    /// </summary>
    public Cube(CubeInstance instance, TreeNode source, PersistentCubeData cubeData, Byte3 position, int slot) : this(instance, cubeData, position, slot)
    {
        SetSource(source);
        IsPending = false;
    }
    public float Mass = 5f, AngularDrag = 0.04f;
    public int Level = 1;
    public System.Collections.Generic.List<Byte3> Positions = new System.Collections.Generic.List<Byte3>();
    public UnityEngine.Color Tint = UnityEngine.Color.white;
    public Cube(CubeInstance instance, PersistentCubeData cubeData, Byte3 position, int slot)
    {
        SetData(cubeData);
        Mass = instance.mass;
        Drag = instance.drag;
        AngularDrag = instance.angularDrag;
        Position = position;
        Slot = slot;
        Name = instance.name;
        IsPending = false;
    }
    /// <summary>
    /// With no instance read, Mass and AngularDrag keep their defaults of 5 and 0.04, Drag stays 0
    /// and Name stays null.
    /// </summary>
    public Cube(TreeNode source, PersistentCubeData cubeData, Byte3 position, int slot)
    {
        SetSource(source);
        SetData(cubeData);
        Position = position;
        Slot = slot;
        IsPending = false;
    }
    int tag;
    public int GetTag()
    {
        return tag;
    }
    public void SetTag(int value)
    {
        tag = value;
    }
    public PersistentCubeData GetData()
    {
        return data;
    }
    private void SetData(PersistentCubeData value)
    {
        data = value;
    }
    TreeNode source;
    public TreeNode GetSource()
    {
        return source;
    }
    private void SetSource(TreeNode value)
    {
        source = value;
    }
    public void LoadFrom(CubeInstance instance)
    {
        Mass = instance.mass;
        Drag = instance.drag;
        AngularDrag = instance.angularDrag;
        Name = instance.name;
    }
    public override bool Equals(object obj)
    {
        Cube other = obj as Cube;
        if ((object)other == null)
        {
            return false;
        }
        // base is object, so this holds only for the same instance; two distinct cubes at one
        // Position are unequal here, though == calls them equal.
        return base.Equals(obj) && Position == other.Position;
    }
    public bool SamePosition(Cube other)
    {
        // A null other gives false from base.Equals before Position is read.
        return base.Equals(other) && Position == other.Position;
    }
    public override int GetHashCode()
    {
        return Position.GetHashCode();
    }
    public bool IsFaceFree(CubeFace face)
    {
        return CubeFaceExtensions2.IsSelectableFace(GetData(), face);
    }
    public bool IsClearAtRotation(UnityEngine.Vector3 normal, UnityEngine.Transform transform)
    {
        return CubeFaceExtensions2.IsOccludingNormal(GetData(), transform.rotation, normal);
    }
    public bool IsClearWithRotation(UnityEngine.Vector3 normal, UnityEngine.Transform transform)
    {
        return CubeFaceExtensions2.IsSelectableNormal(GetData(), transform.rotation, normal);
    }
    public bool IsVectorClear(UnityEngine.Vector3 normal)
    {
        return CubeFaceExtensions2.IsPlacementFace(GetData(), normal);
    }
    public static bool operator ==(Cube left, Cube right)
    {
        if (System.Object.ReferenceEquals(left, right))
        {
            return true;
        }
        // Casting to object keeps this null check from calling this operator again without end.
        if ((object)left == null || (object)right == null)
        {
            return false;
        }
        return left.Position == right.Position;
    }
    public static bool operator !=(Cube left, Cube right)
    {
        return !(left == right);
    }
}
