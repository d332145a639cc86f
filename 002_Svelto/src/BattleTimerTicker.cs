/*
 * Ticked by the online battle root each frame; nothing is registered with it to update yet.
 */
using Framework.Tick;

internal sealed class BattleTimerTicker : ITickable
{
    public void Tick(float deltaSec)
    {
    }
}
