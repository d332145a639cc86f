/*
 * The battle's teleport cooldown: an attempt raises its start and end events; no cooldown time is
 * set anywhere, so a teleport is always allowed and the cooldown events are not raised.
 */
using System;

internal sealed class TeleportCooldownController : ITeleportCooldownController
{
    public event Action OnCooldownRestart = delegate { };
    public event Action OnTeleportAttemptStart = delegate { };
    public event Action OnTeleportAttemptEnd = delegate { };
    public event Action OnCooldownDeactivated = delegate { };

    public float GetCooldownTime()
    {
        return 0f;
    }

    public bool TeleportIsAllowed()
    {
        return true;
    }

    public void TeleportAttemptStarted()
    {
        OnTeleportAttemptStart();
    }

    public void TeleportAttemptEnded()
    {
        OnTeleportAttemptEnd();
    }
}
