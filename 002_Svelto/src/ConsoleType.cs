/// <summary>
/// Two console kinds: ResourceDepot is 0 and TechTree is 1.
/// </summary>
public enum ConsoleType
{
    ResourceDepot,
    TechTree
}
