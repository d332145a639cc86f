/*
 * Stands in for Fabric's EventManager: the audio event hub. Nothing is played; each posted event
 * and parameter change is printed, and no event is ever active.
 */
using UnityEngine;

namespace Fabric
{
    public sealed class EventManager
    {
        private static readonly EventManager instance = new EventManager();

        public static EventManager Instance { get { return instance; } }

        public void PostEvent(string eventName)
        {
            PostEvent(eventName, EventAction.PlaySound, null, null);
        }

        public void PostEvent(string eventName, EventAction action)
        {
            PostEvent(eventName, action, null, null);
        }

        public void PostEvent(string eventName, EventAction action, object parameter, GameObject parentGameObject)
        {
            Debug.Log("Fabric: " + action + " " + eventName + (parameter != null ? " " + parameter : "") + (parentGameObject != null ? " on " + parentGameObject.name : ""));
        }

        public void SetParameter(string eventName, string parameterName, float value, GameObject parentGameObject)
        {
            Debug.Log("Fabric: SetParameter " + eventName + " " + parameterName + " = " + value);
        }

        public bool IsEventActive(string eventName, GameObject parentGameObject)
        {
            return false;
        }
    }
}
