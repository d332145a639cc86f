/// <summary>
/// Forwards a chained ItemData's index and pitch to the injected event hub.
/// </summary>
internal sealed class SendPayloadCommand : CommandBase, ICommand {
    private ItemData payload;
    private KeyedEventHub transport;
    [Svelto.IoC.Inject]
    public KeyedEventHub Transport {
        private get {
            return transport;
        }
        set {
            transport = value;
        }
    }
    public ICommand Chain<T>(T argument) {
        // A non-ItemData argument becomes null through as, and Execute then throws.
        payload = argument as ItemData;
        return this;
    }
    public void Execute() {
        Transport.InvokeFloat(payload.Index, payload.Pitch);
    }
}
