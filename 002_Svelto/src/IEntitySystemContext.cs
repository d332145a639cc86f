/*
 * Receives a notice when an IComponent is added to or removed from the entity system.
 */
using Framework.ES;

public interface IEntitySystemContext
{
    void OnComponentAdded(IComponent component);
    void OnComponentRemoved(IComponent component);
}
