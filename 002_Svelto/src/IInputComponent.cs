/*
 * Marks a component that takes input: the input engine accepts it and hands it to each input
 * plugin, which registers it if it is of the kind the plugin feeds.
 */
public interface IInputComponent
{
}
