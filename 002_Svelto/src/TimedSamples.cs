/*
 * Holds an array of unsigned samples together with a time span.
 */
using System;

sealed class TimedSamples
{
    public uint[] Samples;
    public TimeSpan Duration;
}
