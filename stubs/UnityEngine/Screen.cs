/*
 * Stands in for UnityEngine.Screen, UnityEngine.Resolution and UnityEngine.Cursor: a screen of a
 * set size that shows nothing, and a cursor that is not drawn.
 */
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;

        public static int height { get; private set; } = 720;

        public static bool lockCursor { get; set; }

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

        public static Resolution[] resolutions
        {
            get
            {
                return new Resolution[]
                {
                    new Resolution { width = 800, height = 600 },
                    new Resolution { width = 1280, height = 720 },
                    new Resolution { width = 1920, height = 1080 }
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Cursor
    {
        public static void SetCursor(Texture texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
