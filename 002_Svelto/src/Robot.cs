/*
 * A CPU player's robot, as the lobby's team lists show it.
 */
internal sealed class Robot
{
}
