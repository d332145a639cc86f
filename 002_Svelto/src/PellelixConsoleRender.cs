/*
 * Draws the lines held by PellelixConsole on every OnGUI call, one label per line.
 */
using System.Collections.ObjectModel;
using UnityEngine;

[AddComponentMenu("Network/Utilities/PellelixConsole")]
public sealed class PellelixConsoleRender : MonoBehaviour
{
    public int lineHeight = 16;
    public Vector2 position = new Vector2(300f, 0f);
    public Vector2 size = new Vector2(400f, 200f);

    void OnGUI()
    {
        ReadOnlyCollection<string> lines = PellelixConsole.GetData();

        for (int i = 0; i < lines.Count; i++)
        {
            // Each line moves down by lineHeight: with the defaults, line i = 2 sits at y 32.
            // Every label uses the full size rectangle.
            GUI.Label(new Rect(position.x, position.y + lineHeight * i, size.x, size.y), lines[i]);
        }
    }
}
