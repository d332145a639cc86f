/*
 * Wires peers into notification routes. Introduce wraps each new peer in a PeerWirer, which reads
 * the CanListen and CanDispatch attributes on the peer's type, then links the newcomer with every
 * known peer in both directions. Each dispatcher's EventRegistry thereby gains the subscriber's
 * command for every notification type that one side dispatches and the other listens for. At
 * runtime a dispatcher peer raises notify, and its wirer broadcasts the notification only if the
 * type was declared dispatchable. Every pair is linked no matter which peer came first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System.Linq;

namespace Framework.Communication.PeersLinker
{
    public class PeersLinker
    {
        /// <summary>
        /// One wirer per peer; introducing an equal peer a second time is only logged.
        /// </summary>
        Dictionary<IPeer, PeerWirer> _peersDictionary;

        public PeersLinker()
        {
            _peersDictionary = new Dictionary<IPeer, PeerWirer>();
        }

        public void Introduce(IPeer colleague)
        {
            if(!_peersDictionary.ContainsKey(colleague))
            {
                PeerWirer newPeerWirer = new PeerWirer(colleague);
                
                // The newcomer is paired with each existing wirer before it is added, so it is
                // never linked to itself.
                foreach(KeyValuePair<IPeer, PeerWirer> e in _peersDictionary)
                {
                    PeerWirer peerWirer = e.Value;
                    BirectionalNotifies(peerWirer, newPeerWirer);
                }

                _peersDictionary.Add(colleague, newPeerWirer);
            }else
            {
                Debug.Log(StringDecoder.GetString(-62498199) + colleague.ToString());
            }
        }

        /// <summary>
        /// Each side registers the other's commands for the types it dispatches; types the other
        /// side cannot execute are logged and skipped.
        /// </summary>
        void BirectionalNotifies(PeerWirer peerWirer, PeerWirer newPeerWirer)
        {
            peerWirer.Notifies(newPeerWirer);
            newPeerWirer.Notifies(peerWirer);
        }
    }

    public class PeerWirer
    {
        EventRegistry _notificationBroadcaster;

        Dictionary<Type, ICommand> _listeningNotifications;
        List<Type> _dispatchableNotifications;
        IPeer _peer;

        public PeerWirer(IPeer peer)
        {
            _notificationBroadcaster = new EventRegistry();
            _listeningNotifications = new Dictionary<Type, ICommand>();
            _dispatchableNotifications = new List<Type>();
            _peer = peer;

            // Only dispatcher peers feed Notify, so a peer that only listens never broadcasts.
            if(peer is IDispatcherPeer)
            {
                (peer as IDispatcherPeer).notify += Notify;
            }

            // Must come after _peer is assigned, because the logging in ExtractNotifications reads
            // _peer.
            ExtractNotifications(peer);
        }

        public void Notifies(PeerWirer subscriber)
        {
            foreach(Type type in _dispatchableNotifications)
            {
                if(subscriber.CanExecute(type))
                {
                    // Reaching into the subscriber's dictionary is possible because both objects
                    // are PeerWirer, and CanExecute has just confirmed the key exists.
                    _notificationBroadcaster.Route(type, subscriber._listeningNotifications[type]);
                }else
                {
                    Debug.Log(StringDecoder.GetString(-62498303) + subscriber._peer.ToString() + StringDecoder.GetString(-62498253) + type.ToString());
                }
            }
        }

        void ExtractNotifications(IPeer peer)
        {
            // Attributes are read from the peer's runtime type, and this overload includes
            // inherited ones.
            Attribute[] attrs = Attribute.GetCustomAttributes(peer.GetType());
            foreach(Attribute attr in attrs)
            {
                // CanListen counts only for peers that can create commands, and CanDispatch only
                // for dispatcher peers; all other attributes are ignored.
                if(peer is IPeerCommandFactory &&  attr is CanListenAttribute)
                {
                    Type type = (attr as CanListenAttribute).notificationType;
                    // Types that do not implement Dispatcher.INotification get no command, only a
                    // log line.
                    if(typeof(Dispatcher.INotification).IsAssignableFrom(type))
                    {
                        Debug.Log(StringDecoder.GetString(-62498303) + _peer.ToString() + StringDecoder.GetString(-62498092) + type.ToString());
                        // Dictionary.Add throws if two CanListen attributes name the same type.
                        _listeningNotifications.Add(type, (peer as IPeerCommandFactory).CreateCommand(type));
                    }else
                    {
                        Debug.Log(StringDecoder.GetString(-62498303) + _peer.ToString() + StringDecoder.GetString(-62498109) + type.ToString());
                    }
                }else if(peer is IDispatcherPeer && attr is CanDispatchAttribute)
                {
                    _dispatchableNotifications.Add((attr as CanDispatchAttribute).notificationType);
                }
            }
        }

        bool IsDispatchable(Type type)
        {
            return _dispatchableNotifications.Contains(type);
        }

        bool CanExecute(Type type)
        {
            return _listeningNotifications.ContainsKey(type);
        }

        void Notify(Dispatcher.INotification notification)
        {
            // Matches the exact runtime type, so a subclass of a declared type is not broadcast.
            if(IsDispatchable(notification.GetType()))
            {
                Debug.Log(StringDecoder.GetString(-62498168) + _peer.ToString() + StringDecoder.GetString(-62498118) + notification.ToString());
                _notificationBroadcaster.DispatchPair(notification.GetType(), notification);
            }else
            {
                Debug.Log(StringDecoder.GetString(-62498168) + _peer.ToString() + StringDecoder.GetString(-62498473) + notification.ToString());
            }
        }
    }
}
