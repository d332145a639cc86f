/*
 * Turns another player's robot name into the text shown to this player, once its data is ready.
 */
internal interface INameResolver
{
    bool IsReady();
    string ResolveName(string name);
}
