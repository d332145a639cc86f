/// <summary>
/// Serializable generic struct that holds a key and a value in two public fields.
/// </summary>
[System.Serializable]
public struct KeyValueSerialization<TKey, TVal>
{
    public TKey Key;
    public TVal Value;
}
