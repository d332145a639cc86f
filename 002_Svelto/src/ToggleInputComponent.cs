/// <summary>
/// Input component on an entity that can be switched on or off.
/// </summary>
internal interface ToggleInputComponent : Framework.ES.IComponent, IInputComponent {
    void SetEnabled(bool enabled);
}
