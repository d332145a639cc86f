/*
 * Builds the messages of the services that ask the server for the player's values by key: one
 * message of type "getPlayerData" holding the keys in order; the reply holds the values in the
 * same order.
 */
using PlayerIOClient;

internal static class ServiceMessageFactory
{
    public static Message CreateDataRequest(string[] keys)
    {
        Message message = Message.Create("getPlayerData");
        foreach (string key in keys)
            message.Add(key);
        return message;
    }
}
