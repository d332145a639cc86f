/*
 * Stands in for UnityEngine.Component: something attached to a GameObject; shortcuts to the
 * object's transform, other components and messages.
 */
using System;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject { get { return gameObjectField; } }

        public Transform transform { get { return gameObjectField != null ? gameObjectField.transform : null; } }

        public override string name
        {
            get { return gameObjectField != null ? gameObjectField.name : base.name; }
            set { if (gameObjectField != null) gameObjectField.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return gameObjectField.tag; }
            set { gameObjectField.tag = value; }
        }

        public bool CompareTag(string tag) { return gameObjectField.CompareTag(tag); }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }

        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return gameObjectField.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { gameObjectField.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { gameObjectField.SendMessage(methodName, value); }

        public void SendMessage(string methodName, SendMessageOptions options) { gameObjectField.SendMessage(methodName, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectField.SendMessage(methodName, value, options); }

        public void BroadcastMessage(string methodName) { gameObjectField.BroadcastMessage(methodName); }

        public void BroadcastMessage(string methodName, object parameter) { gameObjectField.BroadcastMessage(methodName, parameter); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObjectField.BroadcastMessage(methodName, parameter, options); }
    }
}
