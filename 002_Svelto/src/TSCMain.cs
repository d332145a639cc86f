/*
 * Component MainLevel injects and adds to its root; no engine or caller uses a member of it yet.
 */
using Framework.ES;

internal sealed class TSCMain : IComponent
{
}
