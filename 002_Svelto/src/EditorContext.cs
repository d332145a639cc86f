/*
 * Editor IoC context built on UnityContext<MainLevel> with the default base setup.
 */
using Svelto.IoC;

public sealed class EditorContext : UnityContext<MainLevel>
{
    public EditorContext() : base()
    {

    }
}
