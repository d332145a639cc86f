/// <summary>
/// Input component on an entity told when the nitro button goes down (true) or up (false).
/// </summary>
internal interface ToggleInputComponent : Framework.ES.IComponent, IInputComponent {
    void OnNitro(bool enabled);
}
