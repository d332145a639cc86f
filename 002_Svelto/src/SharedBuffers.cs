/// <summary>
/// Holds one static byte array, null until some caller assigns it.
/// </summary>
internal static class SharedBuffers {
    internal static byte[] sharedBytes;
    static SharedBuffers() {
    }
}
