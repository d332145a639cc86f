/*
 * Stands in for NGUI's UIWidget: the base of drawn UI elements. It holds its color (alpha is the
 * color's alpha), depth and size; nothing is drawn.
 */
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>
    /// Sizes the widget to its content; no content is loaded here, so the size stays as it is.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}
