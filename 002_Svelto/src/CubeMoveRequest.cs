/// <summary>
/// An internal class with no members or behaviour.
/// </summary>
internal sealed class CubeMoveRequest
{
}
