/*
 * The pause menu of a multiplayer (online) battle.
 */
internal sealed class PauseMenuControllerOnline : BattlePauseMenu
{
    public PauseMenuControllerOnline() : base(MenuType.Multiplayer)
    {
    }
}
