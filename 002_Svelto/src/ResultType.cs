/// <summary>
/// Result kinds: Win is 0, Loss is 1 and Destroyed is 2.
/// </summary>
public enum ResultType
{
    Win,
    Loss,
    Destroyed
}
