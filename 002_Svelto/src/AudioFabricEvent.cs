/// <summary>
/// Maps an AudioFabricGameEvents value to a Fabric event name, using the enum's integer value as an
/// index into StringEvents.
/// </summary>
public class AudioFabricEvent
{
    // Tags for Audio
    public static string[] StringEvents = new string[] 
    {  
        "Drive",                              // DRIVE,
        "MainMenu",                           // MAIN_MENU,
        "Garage",                             // GARAGE,
        "NoAmmo",                            // NO_AMMO,
        "TestPhase",                          // INFORMATIVE_UI
        "GarageNext",                         // GARAGE-NEXT,
        "DestroyedVehicle",                   // DESTROYED_VEHICLE,
        "ProjectileArmed",                    // PROJECTILE_ARMED,
        "Cargo",                              // CARGO,
        "FlagsCaptured",                      // FLAGS_CAPTURED,
        "Capture",                            // CAPTURE,
        "MatchOver",                          // MATCH_OVER,
        "EndMatch",                           // ENDMATCH,
        "NextRound",                          // NEXT_ROUND,
        "FlagDeployed",                       // FLAG_DEPLOYED,
        "BountyBegin",                        // BOUNTY_BEGIN,
        "FlagReturned",                       // FLAG_RETURNED,
        "FlagReturnStart",                    // FLAG_RETURN_START,
        "FlagReturnStop",                     // FLAG_RETURN_STOP
        "UIButtonSelect",                     // UIButtonSelect
        "UIButtonError",                      // UIButtonError
        "UIMenuOpen",                         // UIMenuOpen
        "UIMenuClosed",                       // UIMenuClosed
        "ImmobilisedWarning",                 // ImmobilisedWarning
        "ImmobilisedRecharging",              // ImmobilisedRecharging
        "LowShields",                         // LowShields
        "LowShieldsFeedback",                 // LowShieldsFeedback
        ""

    };

    /// <summary>
    /// Depends on the enum values matching the array, so UIButtonSelect (19) returns
    /// "UIButtonSelect". A value below zero or past the end throws IndexOutOfRangeException.
    /// </summary>
    public static string Name(AudioFabricGameEvents eventEnum)
    {
        return StringEvents[(int)eventEnum];
    }
};
