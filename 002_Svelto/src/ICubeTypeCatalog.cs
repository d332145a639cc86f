/*
 * The cube types the server lists, split into active and inactive; MainLevel binds
 * CubeTypeCatalog to it.
 */
public interface ICubeTypeCatalog
{
}
