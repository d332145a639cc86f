/*
 * Forwards tickables to a TickBehaviour on a named scene GameObject, creating that object with the
 * behaviour when no object of that name exists.
 */
using Framework.Tick;
using UnityEngine;

internal sealed class UnityTicker : ITicker
{
    TickBehaviour _impl;

    public UnityTicker()
    {
        // Looking up the object by name lets every UnityTicker share one TickBehaviour.
        GameObject tickerObj = GameObject.Find(StringDecoder.GetString(-62498455));
        if (tickerObj == null)
        {
            tickerObj = new GameObject(StringDecoder.GetString(-62498455));
            _impl = tickerObj.AddComponent<TickBehaviour>();
        }
        else
        {
            _impl = tickerObj.GetComponent<TickBehaviour>();
        }
    }

    public void Add(ITickable tickable)
    {
        _impl.Add(tickable);
    }

    public void Remove(ITickable tickable)
    {
        _impl.Remove(tickable);
    }
}
