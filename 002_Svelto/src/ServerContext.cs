/*
 * Battle server IoC context built on UnityContext<MainServer> with the default base setup.
 */
using Svelto.IoC;

public sealed class ServerContext : UnityContext<MainServer>
{
    public ServerContext() : base()
    {

    }
}
