/// <summary>
/// Input component on an entity told when the fire button is released.
/// </summary>
internal interface ActionInputComponent : Framework.ES.IComponent, IInputComponent {
    void OnFire();
}
