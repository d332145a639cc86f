/*
 * Holds search limits. Timeout and Deadline start at their types' maximum values, and Blockers
 * starts null.
 */
using System;
using System.Collections.Generic;

internal sealed class SearchLimits
{
    public List<LeaderboardEntry> Blockers;

    public float Weight;

    public TimeSpan Timeout = TimeSpan.MaxValue;

    public DateTime Deadline = DateTime.MaxValue;
}
