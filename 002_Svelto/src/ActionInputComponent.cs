/// <summary>
/// Input component on an entity told when the fire button is pressed.
/// </summary>
internal interface ActionInputComponent : Framework.ES.IComponent, IInputComponent {
    void OnFire();
}
