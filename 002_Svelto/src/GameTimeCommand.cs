/*
 * Stores a float through Chain, then Execute sends it as a CurrentGameTime network event wrapped
 * in a FloatPayload.
 */
using UnityEngine;
using Svelto.ServiceLayer;
using Svelto.IoC;

internal sealed class GameTimeCommand : CommandBase, ICommand
    {
        float _t;

        [Inject]
        public NetworkEventDispatcher NetworkEventSender { private get; set; }

        public ICommand Chain<T>(T data)
        {
            // Unboxing through object throws InvalidCastException for any T other than float.
            _t = (float)(object)data;
            return this;
        }

        public void Execute()
        {
            NetworkEventSender.SendPayload(NetworkEvents.NetworkEvent.CurrentGameTime, new FloatPayload(_t));
        }
    }
