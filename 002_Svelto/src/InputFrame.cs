/*
 * A remote robot's controls at one time, as the server's input snapshot gives them.
 */
internal sealed class InputFrame : PlayerHistoryFrame
{
    public float horizontalAxis;
    public float forwardAxis;
    public bool moveUpwards;
    public bool moveDown;
    public bool pulseAR;
    public bool toggleLight;
}
