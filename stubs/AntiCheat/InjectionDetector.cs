/*
 * Stands in for CodeStage Anti-Cheat's InjectionDetector: StartDetection keeps the callback and
 * never calls it (no injection is ever detected).
 */
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public static class InjectionDetector
    {
        private static Action onInjectionDetected;

        public static void StartDetection(Action callback) { onInjectionDetected = callback; }
    }
}
