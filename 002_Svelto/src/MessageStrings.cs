/*
 * Names of the signals UI buttons bubble up to their targets.
 */
internal static class MessageStrings
{
	public static readonly string LOGIN_BUTTON_PRESSED = "LOGIN_BUTTON_PRESSED";
}
