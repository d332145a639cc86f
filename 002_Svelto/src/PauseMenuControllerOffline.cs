/*
 * The pause menu of a single-player (offline) battle.
 */
internal sealed class PauseMenuControllerOffline : BattlePauseMenu
{
    public PauseMenuControllerOffline() : base(MenuType.SinglePlayer)
    {
    }
}
