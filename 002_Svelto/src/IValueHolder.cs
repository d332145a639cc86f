/// <summary>
/// Untyped holder that reports, returns and clears an optional value.
/// </summary>
internal interface IValueHolder {
    bool HasValue();
    object GetValue();
    void ClearValue();
}
