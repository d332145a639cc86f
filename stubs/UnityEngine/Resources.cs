/*
 * Stands in for UnityEngine.Resources: there are no assets. Loading a path gives a blank
 * GameObject of that name (a prefab with nothing in it), kept outside the scene and the same for
 * each load of the path; Instantiate copies it into the scene.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        public static Object Load(string path)
        {
            GameObject prefab;
            if (loaded.TryGetValue(path, out prefab) && prefab) return prefab;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            prefab = new GameObject(name);
            prefab.isAsset = true;
            Engine.sceneObjects.Remove(prefab);
            loaded[path] = prefab;
            return prefab;
        }

        internal static void Reset() { loaded.Clear(); }
    }
}
