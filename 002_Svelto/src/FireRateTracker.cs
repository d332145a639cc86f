/*
 * The times of a player's last shots (up to 10): whether there are enough to judge the fire rate
 * (at least 2) and the average time between them.
 */
using System.Collections.Generic;

internal sealed class FireRateTracker
{
    const int MaxSamples = 10;

    readonly Queue<float> _shotTimes = new Queue<float>();

    public void RegisterShot(float time)
    {
        _shotTimes.Enqueue(time);
        if (_shotTimes.Count > MaxSamples)
            _shotTimes.Dequeue();
    }

    public bool HasEnoughSamples()
    {
        return _shotTimes.Count >= 2;
    }

    public float GetAverageInterval()
    {
        if (_shotTimes.Count < 2)
            return 0f;
        float first = 0f, last = 0f;
        int i = 0;
        foreach (float time in _shotTimes)
        {
            if (i++ == 0)
                first = time;
            last = time;
        }
        return (last - first) / (_shotTimes.Count - 1);
    }
}
