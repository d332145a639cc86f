/*
 * Stands in for UnityEngine.AssetBundle: a bundle file opened from disk. Nothing is read from it;
 * a path with no file gives null, as the engine does.
 */
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path))
                return null;

            AssetBundle bundle = new AssetBundle();
            bundle.name = Path.GetFileName(path);
            return bundle;
        }
    }
}
