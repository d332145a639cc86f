/*
 * Marker for anything an engine can accept: engines list the component interfaces they take,
 * and SystemRoot matches a component to them by the interfaces it implements.
 */
namespace Framework.ES {
    
    
    public interface IComponent {
    }
}
