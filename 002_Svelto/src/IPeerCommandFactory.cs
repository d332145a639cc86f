/*
 * Linked peer that creates a command instance from a runtime Type.
 */
using System;

internal interface IPeerCommandFactory : Framework.Communication.PeersLinker.IPeer {
    ICommand CreateCommand(Type type);
}
