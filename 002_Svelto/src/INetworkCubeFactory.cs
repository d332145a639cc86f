/*
 * Builds the cubes of robots that come over the network; MachineSpawnCommand holds one.
 */
internal interface INetworkCubeFactory
{
}
