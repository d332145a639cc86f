/*
 * Tells its listeners when the scene's publication is shown; nothing shows one yet.
 */
using System;

internal sealed class PublicationSystem
{
    Action _shown = delegate { };

    public void AddShownListener(Action listener)
    {
        _shown += listener;
    }

    public void RemoveShownListener(Action listener)
    {
        _shown -= listener;
    }
}
