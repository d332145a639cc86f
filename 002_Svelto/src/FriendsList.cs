using System.Collections.Generic;

/// <summary>
/// Wraps a list of name strings, which the constructor creates empty.
/// </summary>
internal struct FriendsList
{
    public List<string> Names;

    public FriendsList(uint capacity)
    {
        this.Names = new List<string>();
    }
}
