/// <summary>
/// Routes events to commands and dispatches them alone, with a value, or with arguments.
/// </summary>
internal interface EventDispatcher {
    void Route<T>(T eventType, ICommand command);
    void RouteWithCommand<T>(T eventType, ICommand command);
    void Dispatch<T>(T eventType);
    void DispatchPair<T, U>(T eventType, U value);
    void DispatchWithArgs<T>(T eventType, object[] args);
}
