/*
 * What every cube factory is: the editor's and the simulation's factories build on it.
 */
public interface ICubeFactory
{
}
