/*
 * Input component that receives the mouse wheel value as a float.
 */
using Framework.ES;

public interface IHandleMouseWheel : IComponent, IInputComponent
{
    void HandleWheel(float val);
}
