/*
 * Component MainLevel adds to its root; no engine or caller uses a member of it yet.
 */
using Framework.ES;

internal sealed class PlayerCube : IComponent
{
}
