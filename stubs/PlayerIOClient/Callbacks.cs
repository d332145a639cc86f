/*
 * Stand-in for the Player.IO client's delegates: the plain and typed result callbacks, and the
 * handlers a room connection calls for each received message and on disconnect.
 */
namespace PlayerIOClient
{
	public delegate void Callback();

	public delegate void Callback<T>(T value);

	public delegate void DisconnectEventHandler(object sender, string message);

	public delegate void MessageReceivedEventHandler(object sender, Message e);
}
