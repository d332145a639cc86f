/*
 * Stands in for UnityEngine.ScriptableObject (a data object outside the scene) and
 * UnityEngine.TrackedReference (base of AnimationState).
 */
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public class TrackedReference
    {
    }
}
