/*
 * Input plugin that holds registered IInputComponent instances and is run through Execute.
 */
using Framework.ES;

public interface IInputPlugin : IComponent
{
    void Execute();
    void RegisterComponent(IInputComponent component);
    void UnregisterComponent(IInputComponent component);
}
