/*
 * The damage dealt in the battle, bound as one instance by the battle root; nothing reads it yet.
 */
internal sealed class DamageStateModel
{
}
