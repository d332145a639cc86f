/*
 * Holds three injected lookups and exposes GetPayload, which returns null.
 */
using Svelto.IoC;

internal sealed class SaveDataProvider {
    [Inject]
    public IdPool ClientConfig { private get; set; }

    [Inject]
    public ChunkRepository WorldState { private get; set; }

    [Inject]
    public MachineLookup LocalState { private get; set; }

    public byte[] GetPayload() {
        return null;
    }
}
