/*
 * A robot's cube grid as a shot walks it: the cell the walk starts from and the robot's cubes.
 */
internal sealed class VoxelGrid
{
    public Byte3 gridKey;
    public ChunkStorage partProvider;
}
