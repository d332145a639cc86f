/*
 * Stands in for UnityEngine.ScriptableObject: a data object kept as an asset, not attached to a
 * GameObject.
 */
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
