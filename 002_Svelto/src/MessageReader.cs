/// <summary>
/// Reads a count followed by that many uint key/value pairs from a message into a dictionary, and
/// returns the index just past the last pair.
/// </summary>
internal sealed class MessageReader {
    public static uint ReadDictionary(PlayerIOClient.Message message, uint index, out System.Collections.Generic.Dictionary<uint, uint> result) {
        int count = message.GetInt(index++);
        // Long math avoids overflow. Example: a 7-item message with count 3 at index 0 checks 6 >
        // 6, which fails, so it reads on and returns 7. Duplicate keys make Add throw.
        if (count < 0 || (long)count * 2L > (long)message.Count - (long)index) {
            throw new System.FormatException("Dictionary entry count does not match the message length.");
        }
        result = new System.Collections.Generic.Dictionary<uint, uint>(count);
        for (int i = 0; i < count; i++) {
            result.Add(message.GetUInt(index++), message.GetUInt(index++));
        }
        return index;
    }
}
