/// <summary>
/// Provider whose GetHolder hides the untyped one, returning a typed holder.
/// </summary>
internal interface IGenericHolderProvider<T> : IHolderProvider {
    new ITypedValueHolder<T> GetHolder();
}
