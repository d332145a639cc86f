/// <summary>
/// Hashes a string into a uint with MurmurHash2-style mixing, seeded with 42 xor the length. Each
/// block packs four chars with 8-bit shifts, the switch folds in the last one to three chars, and a
/// final shift-and-multiply round spreads the bits. An empty string returns 0, and null throws.
/// </summary>
internal sealed class Murmur2 {
    public static uint Hash(string text) {
        int remaining = text.Length;
        if (remaining == 0) {
            return 0u;
        }
        uint hash = (uint)(42 ^ remaining);
        int index = 0;
        uint block;
        for (; remaining >= 4; remaining -= 4) {
            block = (uint)(text[index++] | text[index++] << 8 | text[index++] << 16) | (uint)text[index++] << 24;
            block *= 1540483477u;
            block ^= block >> 24;
            block *= 1540483477u;
            hash *= 1540483477u;
            hash ^= block;
        }
        switch (remaining) {
        case 3:
            hash ^= (ushort)(text[index++] | text[index++] << 8);
            hash ^= (uint)text[index] << 16;
            hash *= 1540483477u;
            break;
        case 2:
            hash ^= (ushort)(text[index++] | text[index] << 8);
            hash *= 1540483477u;
            break;
        case 1:
            hash ^= text[index];
            hash *= 1540483477u;
            break;
        }
        hash ^= hash >> 13;
        hash *= 1540483477u;
        hash ^= hash >> 15;
        return hash;
    }
}
