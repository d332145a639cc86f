/// <summary>
/// Contract for a listener told when the game is paused or resumed.
/// </summary>
internal interface ListenerBase {
    void SetPaused(bool paused);
}
