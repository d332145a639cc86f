/*
 * A command that sends the PackedPlayerState stored by Chain through the injected
 * NetworkEventDispatcher as a SetClientPing event, using that state's own Flags.
 */
using System;
using UnityEngine;

sealed class ClientPingSender : CommandBase, ICommand
{
    PackedPlayerState setClientPing;

    [Svelto.IoC.Inject]
    public NetworkEventDispatcher Network {private get; set;}
    
    public void Execute ()
    {
        Network.SendData(NetworkEvents.NetworkEvent.SetClientPing, this.setClientPing.Flags, this.setClientPing);
    }

    public ICommand Chain<T> (T context)
    {
        this.setClientPing = context as PackedPlayerState;
        return this;
    }
}
