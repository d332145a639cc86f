/// <summary>
/// An empty sealed class with no members or behaviour.
/// </summary>
internal sealed class EmptyHost
{
}
