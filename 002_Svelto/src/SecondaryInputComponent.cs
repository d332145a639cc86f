/// <summary>
/// Input component on an entity told to reset its movement.
/// </summary>
internal interface SecondaryInputComponent : Framework.ES.IComponent, IInputComponent {
    void OnResetMovement();
}
