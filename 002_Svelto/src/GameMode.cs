/// <summary>
/// Three game modes; Building is 0 and is therefore the default value.
/// </summary>
public enum GameMode
{
    Building,
    Multiplayer,
    Singleplayer
}
