/// <summary>
/// Character input axes and actions, numbered implicitly from HORIZONTAL at 0 to SELECT_CUBE at 13.
/// </summary>
public enum CharacterInputAxis
{
    HORIZONTAL,
    VERTICAL,
    JUMP,
    CROUCH,
    MOUSE_X,
    MOUSE_Y,
    FIRE_1,
    FIRE_2,
    ZOOM_IN_OUT,
    PULSE_AR,
    TOGGLE_LIGHT,
    SPOT,
    RELOAD,
    SELECT_CUBE
}
