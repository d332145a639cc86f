/*
 * Names of the prefabs that GameObjectFactory.Build builds: dialogs, prompts, loading icons and
 * the team HUDs. Each name is the prefab's own name.
 */
internal static class Prefabs
{
    public const string GenericError = "GenericError";
    public const string GenericLoadingDialog = "GenericLoadingDialog";
    public const string ServiceLoadingIcon = "ServiceLoadingIcon";
    public const string ChatWarningDialog = "ChatWarningDialog";
    public const string ExitPlanetDialog = "ExitPlanetDialog";
    public const string SeatPrompt = "SeatPrompt";
    public const string DepotPrompt = "DepotPrompt";
    public const string TechTreePrompt = "TechTreePrompt";

    public static class Teams
    {
        public const string TeamBaseHud = "TeamBaseHud";
        public const string ChatHUD = "ChatHUD";
        public const string VictoryScreen = "VictoryScreen";
    }
}
