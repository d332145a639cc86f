/// <summary>
/// Input component on an entity that reacts to a parameterless activation.
/// </summary>
internal interface TertiaryInputComponent : Framework.ES.IComponent, IInputComponent {
    void OnFire();
}
