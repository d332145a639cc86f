/*
 * The game's log: hands its lines to the engine's debug log.
 */
public static class Print
{
    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void LogWarning(string message)
    {
        UnityEngine.Debug.LogWarning(message);
    }
}
