/*
 * One mouse button event: which button, what it did and where the mouse was.
 */
using UnityEngine;

public sealed class InputMouseData
{
    public MouseButton button;
    public MouseButtonState state;
    public Vector3 position;

    public InputMouseData(MouseButton button, MouseButtonState state, Vector3 position)
    {
        this.button = button;
        this.state = state;
        this.position = position;
    }
}
