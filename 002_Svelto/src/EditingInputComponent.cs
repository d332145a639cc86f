/// <summary>
/// Input component on an entity that receives editing input data.
/// </summary>
internal interface EditingInputComponent : Framework.ES.IComponent, IInputComponent {
    void HandleEditingInput(InputEditingData data);
}
