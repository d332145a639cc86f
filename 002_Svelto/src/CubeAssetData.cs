/*
 * A cube type's node in the tech tree as the server lists it: the type and node id, when its
 * production ends (in real time since start-up), its place in the first layer, the nodes it
 * requires, and its unlock cost and tier.
 */
[System.Serializable]
public sealed class CubeAssetData
{
    public CubeTypeID typeId;
    public uint id;
    public float localSimTime;
    public bool isInFirstLayer;
    public Int3 position;
    public uint prerequisites;
    public uint cost;
    public uint tier;
}
