/// <summary>
/// Supplies the untyped value holder that callers read and clear.
/// </summary>
internal interface IHolderProvider {
    IValueHolder GetHolder();
}
