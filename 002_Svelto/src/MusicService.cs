/*
 * Garage music: the start-up asks it to play once loading is over, and it posts the garage music
 * event to the audio system. MainLevel also ticks it; nothing changes over time yet.
 */
using Fabric;
using Framework.Tick;

internal sealed class MusicService : ITickable
{
    // Index of the garage event in AudioFabricEvent.StringEvents.
    const int GarageMusicEvent = 2;

    public void PlayMusic()
    {
        EventManager.Instance.PostEvent(AudioFabricEvent.StringEvents[GarageMusicEvent], EventAction.PlaySound, null, null);
    }

    public void Tick(float deltaSec)
    {
    }
}
