/*
 * Calls a callback each time the summed tick time reaches the interval, then restarts counting
 * from zero.
 */
using System;

sealed class CountdownTimer
{
    Action onElapsed;
    float elapsed;
    float interval;

    public CountdownTimer(Action onElapsed, float interval)
    {
        this.onElapsed = onElapsed;
        this.interval = interval;
        elapsed = 0f;
    }

    public void Tick(float deltaTime)
    {
        if (elapsed < interval)
        {
            elapsed += deltaTime;

            if (elapsed >= interval)
            {
                onElapsed();
                // Resetting to zero drops any surplus. For example, interval 1 with ticks of 0.6
                // fires at 1.2 and discards the extra 0.2.
                elapsed = 0f;
            }
        }
    }
}
