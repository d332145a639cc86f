/*
 * Holds the player's advisement state. MainLevel asks whether it is active to pick how a machine
 * is validated: by simulation when it is, offline otherwise. Nothing activates it in this source,
 * so machines are validated offline.
 */
public sealed class AdvisementController
{
    static readonly AdvisementController playerAdvisement = new AdvisementController();

    bool _active;

    public static AdvisementController GetPlayerAdvisement()
    {
        return playerAdvisement;
    }

    public bool IsActive()
    {
        return _active;
    }
}
