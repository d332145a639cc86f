/*
 * The interface and warning sounds the code posts through AudioFabricEvent.Name, which reads
 * StringEvents at the value's index: that array names other events, so these post its first names.
 */
public enum AudioFabricGameEvents
{
    UIButtonSelect,
    UIButtonError,
    UIMenuOpen,
    UIMenuClosed,
    ImmobilisedWarning,
    ImmobilisedRecharging,
    LowShields,
    LowShieldsFeedback
}
