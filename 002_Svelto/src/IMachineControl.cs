/// <summary>
/// Control state for a machine: movement axes, up and down moves, mouse axes, fire and toggles.
/// Every member is read-only except pulseAR, which can also be set.
/// </summary>
public interface IMachineControl
{
    float horizontalAxis { get; }
    float forwardAxis { get; }
    bool moveUpwards { get; }
    bool moveDown { get; }
    float mouseX { get; }
    float mouseY { get; }
    float fire1 { get; }
    bool pulseAR { get; set; }
    bool toggleLight { get; }
}
