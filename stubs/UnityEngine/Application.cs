/*
 * Stands in for UnityEngine.Application: OpenURL prints the address, Quit asks the host to end
 * its loop (Engine.QuitRequested). There are no scenes: loading a level, at the start of the next
 * frame, destroys the objects not kept by DontDestroyOnLoad and raises Engine.LevelLoaded, where
 * the host builds what the level's scene would hold.
 */
using System;

namespace UnityEngine
{
    public static class Application
    {
        // The game's Data folder beside the running program, as the player's is beside its executable.
        public static string dataPath { get { return AppContext.BaseDirectory.Replace('\\', '/').TrimEnd('/') + "/Data"; } }

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static string loadedLevelName { get; internal set; } = "";

        public static int targetFrameRate { get; set; } = -1;

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            Engine.Post(() => Engine.LoadLevel(levelName));
            return new AsyncOperation();
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.QuitRequested = true;
        }
    }
}
