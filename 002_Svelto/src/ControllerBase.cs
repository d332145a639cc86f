/// <summary>
/// Hook for work that needs injected dependencies, such as registering listeners.
/// </summary>
internal interface ControllerBase {
    void OnDependenciesInjected();
}
