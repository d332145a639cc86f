/*
 * Creates a PlayerIO message of the given type carrying two string values.
 */
using PlayerIOClient;

internal sealed class MessageFactory
{
	public MessageFactory()
	{
	}

	public static Message CreateMessage(string type, string first, string second)
	{
		return Message.Create(type, new object[] { first, second });
	}
}
