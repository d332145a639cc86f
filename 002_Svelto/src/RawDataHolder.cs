/// <summary>
/// Plain holder for one public byte array, which is null until assigned.
/// </summary>
internal sealed class RawDataHolder
{
    public byte[] Bytes;

    public RawDataHolder()
    {
    }
}
