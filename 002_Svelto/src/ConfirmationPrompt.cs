/*
 * The garage start-up activates it once loading is over, and MainLevel ticks it; it has no view
 * to prompt with here, so activating it changes nothing yet.
 */
using Framework.Tick;

internal sealed class ConfirmationPrompt : ITickable
{
    public void Activate()
    {
    }

    public void Tick(float deltaSec)
    {
    }
}
