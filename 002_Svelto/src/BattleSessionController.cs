/*
 * The online battle session, built by the online battle root; nothing calls it yet.
 */
internal sealed class BattleSessionController
{
}
