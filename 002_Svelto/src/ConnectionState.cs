/*
 * Where the lobby connection stands: idle, joining a room, in it, leaving it, or in a battle.
 */
public enum ConnectionState
{
    Idle,
    Joining,
    InRoom,
    Leaving,
    InBattle
}
