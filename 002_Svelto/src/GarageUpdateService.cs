/*
 * Ticked by MainLevel each frame; nothing is registered with it to update yet.
 */
using Framework.Tick;

internal sealed class GarageUpdateService : ITickable
{
    public void Tick(float deltaSec)
    {
    }
}
