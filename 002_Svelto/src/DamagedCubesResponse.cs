/*
 * The server's account of the robot's damage: the two counts it sends first and, per damaged cube
 * type id, how many cubes of it were destroyed. AutoRepairModel reads the counts as the repair
 * costs and the table as the cubes to repair.
 */
using System.Collections.Generic;

internal sealed class DamagedCubesResponse
{
    public uint playerBreadPiecesDestroyed;
    public uint enemyBreadPiecesDestroyed;
    public readonly Dictionary<uint, uint> enemyCubesDestroyed = new Dictionary<uint, uint>();
}
