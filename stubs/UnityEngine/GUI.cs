/*
 * Stands in for UnityEngine.GUI, GUIStyle and Gizmos: immediate-mode drawing on screen and in the
 * editor. Nothing is drawn; Gizmos keeps the colour and matrix it is given.
 */
namespace UnityEngine
{
    public class GUIStyle
    {
    }

    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static Matrix4x4 matrix { get; set; }

        public static void DrawRay(Ray r)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
