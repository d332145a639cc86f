/// <summary>
/// Typed holder; its GetValue hides the untyped one, so implementers supply both.
/// </summary>
internal interface ITypedValueHolder<T> : IVoidAction, IValueHolder {
    new T GetValue();
}
