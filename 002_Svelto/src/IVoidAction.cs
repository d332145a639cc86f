/// <summary>
/// Contract for anything that can be returned to its starting state.
/// </summary>
internal interface IVoidAction {
    void Reset();
}
