/// <summary>
/// Maps a value to one of two fixed inclusive ranges, 1–3 and 4–10. Example: 5 gives index 1, and
/// values outside both, such as 0 or 11, also give the last index.
/// </summary>
internal static class TierRanges {
    private static uint[][] ranges = new uint[][]{new uint[]{1u, 3u}, new uint[]{4u, 10u}};
    public static int GetRangeCount() {
        return ranges.Length;
    }
    public static uint[] GetRange(uint value) {
        // Returns the table's own array, so writing to it changes the range for every caller.
        return ranges[FindRangeIndex(value)];
    }
    public static uint FindRangeIndex(uint value) {
        for (uint i = 0u; i < ranges.Length; i++) {
            if (value >= ranges[i][0] && value <= ranges[i][1]) {
                return i;
            }
        }
        return (uint)(ranges.Length - 1);
    }
}
