/// <summary>
/// Input component on an entity that reacts to a parameterless trigger.
/// </summary>
internal interface SecondaryInputComponent : Framework.ES.IComponent, IInputComponent {
    void Trigger();
}
