/// <summary>
/// Input component on an entity that receives a confirm action.
/// </summary>
internal interface ActionInputComponent : Framework.ES.IComponent, IInputComponent {
    void Confirm();
}
