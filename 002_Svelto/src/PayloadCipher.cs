/// <summary>
/// Rewrites sourceBytes in place and returns the same array. Each byte is XORed with key[1], a
/// value derived from the previous input byte (or from the length for the first byte), and a byte
/// from a generator seeded by key[0], key[2]. The key needs at least three bytes.
/// </summary>
internal static class PayloadCipher
{
    public static byte[] Transform(byte[] key, byte[] sourceBytes)
    {
        byte num = key[1];
        int length = sourceBytes.Length;
        byte num2 = (byte) ((length + 11) ^ (num + 7));
        uint num3 = (uint) (key[0] | (key[2] << 8)) + ((uint) num2 << 3);
        ushort num4 = 0;
        for (int i = 0; i < length; i++)
        {
            if ((i & 1) == 0)
            {
                num3 = (num3 * 0x343fd) + 0x269ec3;
                num4 = (ushort) (num3 >> 0x10);
            }
            byte num6 = (byte) num4;
            num4 = (ushort) (num4 >> 8);
            byte num7 = sourceBytes[i];
            sourceBytes[i] = (byte) ((num7 ^ num) ^ ((num2 + 3) ^ num6));
            num2 = num7;
        }
        return sourceBytes;
    }
}
