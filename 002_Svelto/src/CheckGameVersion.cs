/*
 * Checks, before sign-in, whether this client must be updated: it must when a "version.ini"
 * beside the game names a newest version (its first line) other than the one this client was built
 * as. Exactly one of the two callbacks runs.
 */
using System;
using System.IO;

internal sealed class CheckGameVersion
{
    public const string ClientVersion = "1";

    private static readonly CheckGameVersion instance = new CheckGameVersion();

    public static CheckGameVersion Instance
    {
        get { return instance; }
    }

    public void CheckUpdateNeeded(Action onNeedsUpdate, Action onUpToDate)
    {
        if (File.Exists("version.ini") && File.ReadAllLines("version.ini")[0].Trim() != ClientVersion)
            onNeedsUpdate();
        else
            onUpToDate();
    }
}
