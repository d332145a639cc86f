/*
 * The online battle's component, added to the battle root's engines; no engine takes it yet.
 */
using Framework.ES;

internal sealed class OnlineBattleComponent : IComponent
{
}
