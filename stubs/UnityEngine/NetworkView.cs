/*
 * Stands in for UnityEngine.NetworkView: the component that links an object with its copy on the
 * peer through a shared NetworkViewID. Both ends live in this process, so the peer's copy is any
 * other view with the same id. An RPC is delivered at the start of the next frame: it calls the
 * [RPC] method of that name on the components of each target view's object, adding a
 * NetworkMessageInfo when the method takes one. State synchronisation sends nothing. A peer in
 * another process (NetworkSocket) gets the RPC over its connection: a client there sends every
 * RPC to its server only, and a server sends to its players there what goes to others.
 */
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class NetworkView : Behaviour
    {
        public NetworkViewID viewID { get; set; }

        public Component observed { get; set; }

        public NetworkStateSynchronization stateSynchronization { get; set; }

        /// <summary>
        /// Scope only limits state synchronisation, which sends nothing here.
        /// </summary>
        public bool SetScope(NetworkPlayer player, bool relevant)
        {
            return true;
        }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            bool includeSelf = mode == RPCMode.All || mode == RPCMode.AllBuffered;
            bool selfIfAlone = mode == RPCMode.Server;
            NetworkPlayer sender = mode == RPCMode.Server ? Network.clientPlayer : new NetworkPlayer(0);
            if (NetworkSocket.Send(viewID, name, mode, args)) return;
            Send(name, args, sender, includeSelf, selfIfAlone);
        }

        /// <summary>
        /// Sent by the server to one player: the peer's copy, or this view when it has none.
        /// </summary>
        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (NetworkSocket.SendTo(target, viewID, name, args)) return;
            Send(name, args, new NetworkPlayer(0), false, true);
        }

        void Send(string name, object[] args, NetworkPlayer sender, bool includeSelf, bool selfIfAlone)
        {
            Engine.Post(() =>
            {
                List<NetworkView> targets = new List<NetworkView>();
                if (viewID.id != 0)
                {
                    foreach (NetworkView view in FindObjectsOfType<NetworkView>())
                        if (view != this && view.viewID == viewID)
                            targets.Add(view);
                }
                if ((includeSelf || (selfIfAlone && targets.Count == 0)) && this != null)
                    targets.Add(this);

                foreach (NetworkView view in targets)
                    view.Call(name, args, sender);
            });
        }

        // An RPC from a peer in another process: to the views of this process with that id.
        internal static void Deliver(NetworkViewID viewID, string name, object[] args, NetworkPlayer sender)
        {
            foreach (NetworkView view in FindObjectsOfType<NetworkView>())
                if (view.viewID == viewID)
                    view.Call(name, args, sender);
        }

        void Call(string name, object[] args, NetworkPlayer sender)
        {
            if (!Invoke(name, args, new NetworkMessageInfo(sender)))
                Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
        }

        bool Invoke(string name, object[] args, NetworkMessageInfo info)
        {
            bool found = false;
            foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.Name != name || !method.IsDefined(typeof(RPCAttribute), true))
                        continue;

                    ParameterInfo[] parameters = method.GetParameters();
                    object[] callArgs = args;
                    if (parameters.Length == args.Length + 1 && parameters[args.Length].ParameterType == typeof(NetworkMessageInfo))
                    {
                        callArgs = new object[args.Length + 1];
                        args.CopyTo(callArgs, 0);
                        callArgs[args.Length] = info;
                    }
                    if (parameters.Length != callArgs.Length)
                        continue;

                    found = true;
                    try
                    {
                        method.Invoke(behaviour, callArgs);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                }
            }
            return found;
        }
    }
}
