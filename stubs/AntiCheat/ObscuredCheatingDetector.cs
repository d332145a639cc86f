/*
 * Stands in for CodeStage Anti-Cheat's ObscuredCheatingDetector: it is never running, so obscured
 * types skip their tamper checks; no Instance exists and nothing is ever reported.
 */
namespace CodeStage.AntiCheat.Detectors
{
    public sealed class ObscuredCheatingDetector
    {
        public float vector3Epsilon = 0.1f;

        public static ObscuredCheatingDetector Instance { get { return null; } }

        public static bool ExistsAndIsRunning { get { return false; } }

        public void OnCheatingDetected() { }
    }
}
