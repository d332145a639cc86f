/*
 * Keeps two listener lists, one for cube events and one for id-plus-message events. Subscribers
 * use the Add and Remove methods, and senders call every current listener through the Raise
 * methods.
 */
using System.Runtime.CompilerServices;

internal sealed class EventBroadcaster {
    private System.Action<int, string, MachineContext> cubeListeners;
    private System.Action<int, string> messageListeners;
    public EventBroadcaster() {
        // Seeded with empty delegates so the Raise methods never invoke a null delegate when
        // nobody listens.
        cubeListeners = delegate { };
        messageListeners = delegate { };
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCubeListener(System.Action<int, string, MachineContext> listener) {
        cubeListeners += listener;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCubeListener(System.Action<int, string, MachineContext> listener) {
        cubeListeners -= listener;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddMessageListener(System.Action<int, string> listener) {
        messageListeners += listener;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveMessageListener(System.Action<int, string> listener) {
        messageListeners -= listener;
    }
    public void RaiseCubeEvent(int id, string name, MachineContext context) {
        cubeListeners(id, name, context);
    }
    public void RaiseMessageEvent(int id, string message) {
        messageListeners(id, message);
    }
}
