/*
 * Reports the online battle's statistics, built by the online battle root; nothing calls it yet.
 */
internal sealed class BattleStatsReporter
{
}
