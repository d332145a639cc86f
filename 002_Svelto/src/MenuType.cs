/// <summary>
/// Menu contexts Mothership, SinglePlayer, Multiplayer and Spectator, numbered 0 to 3.
/// </summary>
public enum MenuType
{
    Mothership,

    SinglePlayer,

    Multiplayer,

    Spectator
}
