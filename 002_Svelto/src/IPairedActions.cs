/// <summary>
/// Contract for something shown and hidden by a matching pair of calls.
/// </summary>
internal interface IPairedActions {
    void Show();
    void Hide();
}
