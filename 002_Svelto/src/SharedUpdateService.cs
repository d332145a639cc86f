/*
 * Ticked by both roots each frame; nothing is registered with it to update yet.
 */
using Framework.Tick;

internal sealed class SharedUpdateService : ITickable
{
    public void Tick(float deltaSec)
    {
    }
}
