/// <summary>
/// Three invite states: sent, pending and accepted, numbered 0 to 2.
/// </summary>
internal enum ConfigValue {
    InviteSent = 0,
    InvitePending = 1,
    Accepted = 2,
}
