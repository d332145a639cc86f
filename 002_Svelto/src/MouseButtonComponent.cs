/// <summary>
/// Input component on an entity that receives mouse button data.
/// </summary>
internal interface MouseButtonComponent : Framework.ES.IComponent, IInputComponent {
    void HandleButton(InputMouseData data);
}
