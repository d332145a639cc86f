/*
 * The robots' health state, bound as one instance by the battle root; nothing reads it yet.
 */
internal sealed class HealthStateModel
{
}
