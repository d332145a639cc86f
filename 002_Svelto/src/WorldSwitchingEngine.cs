/*
 * Runs the world-switch effects when a world has just been entered: the IRunOnWorldSwitching
 * components it was given run in order of Priority, lowest first, each told whether the world is
 * the workshop (the garage); effects of one priority start together and the next priority starts
 * once the longest Duration of the previous one has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.ES;
using Svelto.Tasks;
using UnityEngine;

internal sealed class WorldSwitchingEngine : IEngine
{
    List<IRunOnWorldSwitching> _effects = new List<IRunOnWorldSwitching>();

    public WorldSwitchingEngine(IDispatchWorldSwitching worldSwitching)
    {
        worldSwitching.OnWorldJustSwitched += OnWorldJustSwitched;
    }

    public Type[] AcceptedComponents()
    {
        return new Type[] { typeof(IRunOnWorldSwitching) };
    }

    public void Add(IComponent obj)
    {
        _effects.Add(obj as IRunOnWorldSwitching);
    }

    public void Remove(IComponent obj)
    {
        _effects.Remove(obj as IRunOnWorldSwitching);
    }

    void OnWorldJustSwitched(bool isWorkshop)
    {
        List<IRunOnWorldSwitching> effects = new List<IRunOnWorldSwitching>(_effects);
        effects.Sort((a, b) => a.Priority.CompareTo(b.Priority));
        TaskRunner.Instance.Run(RunEffects(effects, isWorkshop));
    }

    IEnumerator RunEffects(List<IRunOnWorldSwitching> effects, bool isWorkshop)
    {
        int i = 0;
        while (i < effects.Count)
        {
            int priority = effects[i].Priority;
            float duration = 0f;
            for (; i < effects.Count && effects[i].Priority == priority; i++)
            {
                effects[i].Execute(isWorkshop);
                duration = Math.Max(duration, effects[i].Duration);
            }

            float start = Time.time;
            while (Time.time - start < duration)
                yield return null;
        }
    }
}
