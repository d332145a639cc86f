using System.Collections.Generic;
using UnityEngine;

static class RateLimiter
{
    public static bool TryAcquire()
    {
        if (_IsOccurringQuick())
            return false;

        if (_needToReset)
        {
            _timeSamples.Clear();
            _needToReset = false;
        }

        if (_TestRate())
        {
            _AddInvocation();
            return false;
        }
        return true;
    }

    /// <summary>
    /// When the invocation happens, increase the "quickStackSize"
    /// </summary>
    private static void _AddInvocation()
    {
        quickStackSize++;
        quickTimeLeft = Time.realtimeSinceStartup;
        _needToReset = true;
    }

    /// <summary>
    /// Returns true while less than 10 seconds per recorded burst have passed
    /// since the last burst.
    /// </summary>
    /// <returns></returns>
    private static bool _IsOccurringQuick()
    {
        return Time.realtimeSinceStartup - quickTimeLeft < 10f * quickStackSize;
    }

    private static bool _TestRate()
    {
        bool isOccurringQuick = false;

        _timeSamples.Add(Time.realtimeSinceStartup);

        if (_timeSamples.Count >= 4)  // We want the difference between the first and the last value
        {
            // Too many times in too short time
            if (_timeSamples[3] - _timeSamples[0] <= 4f)
                isOccurringQuick = true;

            // Removes the oldest value
            _timeSamples.RemoveAt(0);
        }

        return isOccurringQuick;
    }


    /// <summary>
    /// Times the property has been queried in the last couple of seconds
    /// </summary>
    static List<float> _timeSamples = new List<float>();

    /// <summary>
    /// Used to keep track of how many bursts of quick invocations occurred
    /// </summary>
    static int quickStackSize = 0;

    static float quickTimeLeft = 0;

    static bool _needToReset = false;

}
