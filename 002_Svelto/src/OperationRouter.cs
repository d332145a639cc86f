/*
 * Runs a remote operation on the host and gives back the bytes to reply with. The only operation,
 * RequestSpawnPoint, takes the first free spawn point, marks it taken and answers with its
 * position and rotation; an operation it does not know gets an empty reply.
 */
using Svelto.IoC;

internal sealed class OperationRouter
{
    [Inject]
    public SpawnPointRegistry SpawnPoints { private get; set; }

    public byte[] ProcessOperation(int operationId, byte[] data)
    {
        if (operationId != (int)GameNetworkOperation.RequestSpawnPoint)
            return new byte[0];
        uint slot = SpawnPoints.FindFreeSlot(0);
        SpawningPoint point = SpawnPoints.GetSpawnPoint(slot, 0);
        SpawnPoints.OccupySlot(slot, 0);
        return new PositionRotationMessage(point.transform.position, point.transform.rotation).Serialize();
    }
}
