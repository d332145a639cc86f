/*
 * The battle's IActionDispatcher, as PlayerInventory times a holder's charged action: a holder's
 * action runs from StartAction (another player's rail gun starting to charge, or this robot's
 * reserve charge) until its first FinishAction, in the charge's last second, which marks the
 * holder's first rail gun charged. Another player's state tells when its gun charges and fires,
 * never when it is charged (SpawnCommand).
 */
using System.Collections.Generic;

internal sealed class ActionDispatcher : IActionDispatcher
{
    readonly HashSet<int> _running = new HashSet<int>();

    public void StartAction(int holderKey)
    {
        _running.Add(holderKey);
    }

    public void FinishAction(int holderKey, IRailgun railgun)
    {
        if (_running.Remove(holderKey))
            railgun.MarkCharged();
    }
}
