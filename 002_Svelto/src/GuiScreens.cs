/// <summary>
/// GUI screen identifiers. None sits at 12 rather than 0, so a default-initialised GuiScreens field
/// holds CubeSelector, not None.
/// </summary>
public enum GuiScreens
{
    CubeSelector,
    CubeDepot,
    TechTree,
    PauseMenu,
    SettingsScreen,
    Garage,
    GalaxyCash,
    ControlsScreen,
    BuyPremium,
    TopBar,
    EnterPlanetDialogue,
    BattleCountdown,
    None,
    AutoRepairDialogue,
    DailyPlayBonus,
    LevelRewards,
    PracticeMode,
    Social,
    Chat,
    Info,
    RobotShop,
    LastBattleScore
}
