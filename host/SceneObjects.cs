/*
 * Builds a scene's objects as the scene file would hold them: a named child under a parent, and a
 * named child holding a behaviour.
 */
using UnityEngine;

public static class SceneObjects
{
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    public static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }
}
