/// <summary>
/// Contract for a listener that can be turned on or off.
/// </summary>
internal interface ListenerBase {
    void SetActive(bool active);
}
