/*
 * The battle scene's view behaviours under the context, for the host to add to the battle root
 * before the battle context: the main camera, a spawn point and the pause menu.
 */
using UnityEngine;

public static class BattleScene
{
    public static void Add(GameObject root)
    {
        GameObject camera = Child(root, "Camera");
        camera.AddComponent<Camera>();
        camera.tag = "MainCamera";
        Child(root, "SpawningPoint").AddComponent<SpawningPoint>();
        Child(root, "PauseMenuWidget").AddComponent<PauseMenuWidget>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
