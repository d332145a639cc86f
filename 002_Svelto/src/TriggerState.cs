/*
 * The scope's state, which its listeners follow.
 */
public enum TriggerState
{
    NormalOperation,
    Sensitive,
    JumpSequence,
    Show
}
