/*
 * Ticked by the battle root each frame; nothing is registered with it to update yet.
 */
using Framework.Tick;

internal sealed class BattleUpdateService : ITickable
{
    public void Tick(float deltaSec)
    {
    }
}
