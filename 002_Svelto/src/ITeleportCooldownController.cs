/*
 * Teleport cooldown control: it answers queries for the cooldown time and permission, records when
 * an attempt starts and ends, and raises four cooldown and attempt events.
 */
using System;

public interface ITeleportCooldownController
{
    event Action OnCooldownRestart;
    event Action OnTeleportAttemptStart;
    event Action OnTeleportAttemptEnd;
    event Action OnCooldownDeactivated;

    float GetCooldownTime();

    bool TeleportIsAllowed();

    void TeleportAttemptStarted();

    void TeleportAttemptEnded();
}
