/// <summary>
/// Two console kinds: Depot is 0 and TechTree is 1.
/// </summary>
public enum ConsoleType
{
    Depot,
    TechTree
}
