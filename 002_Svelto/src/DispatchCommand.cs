/*
 * Holds an InputStatePacket given to Chain and hands it to the dispatcher on Execute.
 * SetDispatcher and Chain must both run before Execute.
 */
using UnityEngine;
using Svelto.ServiceLayer;
using PlayerIOClient;
using Svelto.IoC;

internal sealed class DispatchCommand : CommandBase, ICommand
    {
        InputStatePacket _packet;
        ClientInputDispatcher _dispatcher;

        public void SetDispatcher(ClientInputDispatcher dispatcher) { _dispatcher = dispatcher; }
        ClientInputDispatcher GetDispatcher() { return _dispatcher; }

        public ICommand Chain<T>(T payload)
        {
            // The as cast yields null for a payload of any other type, and that null is what
            // Execute passes on.
            _packet = payload as InputStatePacket;
            return this;
        }

        public void Execute()
        {
            GetDispatcher().Dispatch(_packet);
        }
    }
