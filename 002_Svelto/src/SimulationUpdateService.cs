/*
 * Ticked by the battle root each frame after the battle updates; nothing is registered with it to update yet.
 */
using Framework.Tick;

internal sealed class SimulationUpdateService : ITickable
{
    public void Tick(float deltaSec)
    {
    }
}
