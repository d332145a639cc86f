/// <summary>
/// Input component on an entity that receives character input data.
/// </summary>
internal interface CharacterInputComponent : Framework.ES.IComponent, IInputComponent {
    void HandleCharacterInput(InputCharacterData data);
}
