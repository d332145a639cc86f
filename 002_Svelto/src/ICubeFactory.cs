/*
 * A factory of cube objects by cube type; the garage and simulation factories extend it.
 */
public interface ICubeFactory
{
}
