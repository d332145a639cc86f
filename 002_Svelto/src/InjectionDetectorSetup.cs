/*
 * Starts the anti-cheat injection detector with a callback that logs an error, with its stack
 * trace, when detection fires.
 */
using CodeStage.AntiCheat.Detectors;

internal static class InjectionDetectorSetup
{
    internal static void StartInjectionDetection()
    {
        InjectionDetector.StartDetection(() =>
        {
            Analytics.LogErrorWithTrace(StringDecoder.GetString(-62474362), StringDecoder.GetString(-62474314));
        });
    }
}
