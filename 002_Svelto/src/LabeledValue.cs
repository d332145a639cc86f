/// <summary>
/// Mutable pair of a string key and a float value, set by the constructor.
/// </summary>
internal sealed class LabeledValue {
    public string Key;
    public float Value;
    public LabeledValue(string key, float value) {
        Key = key;
        Value = value;
    }
}
