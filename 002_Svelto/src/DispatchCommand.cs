using UnityEngine;
using Svelto.ServiceLayer;
using PlayerIOClient;
using Svelto.IoC;

internal sealed class DispatchCommand : CommandBase, ICommand
    {
        InputStatePacket _packet;
        iy _dispatcher;

        public void SetDispatcher(iy dispatcher) { _dispatcher = dispatcher; }
        iy GetDispatcher() { return _dispatcher; }

        public ICommand Chain<T>(T payload)
        {
            _packet = payload as InputStatePacket;
            return this;
        }

        public void Execute()
        {
            GetDispatcher().dre(_packet);
        }
    }
