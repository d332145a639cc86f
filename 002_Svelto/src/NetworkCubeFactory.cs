/*
 * The battle root's INetworkCubeFactory; nothing calls it yet.
 */
internal sealed class NetworkCubeFactory : INetworkCubeFactory
{
}
