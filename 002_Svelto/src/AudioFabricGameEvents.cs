/*
 * The interface and warning sounds the code posts through AudioFabricEvent.Name, which reads
 * StringEvents at the value's index: their names follow the nineteen older events there.
 */
public enum AudioFabricGameEvents
{
    UIButtonSelect = 19,
    UIButtonError,
    UIMenuOpen,
    UIMenuClosed,
    ImmobilisedWarning,
    ImmobilisedRecharging,
    LowShields,
    LowShieldsFeedback
}
