/*
 * Marks a component that takes input: the input plugins register the ones they handle.
 */
public interface IInputComponent : Framework.ES.IComponent
{
}
