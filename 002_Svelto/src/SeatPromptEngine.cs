/*
 * Shows or hides a seat prompt object depending on whether the tracked launcher is close to, or
 * facing, any tracked chair. Add and Remove collect CubeChair components and one CubeLauncher;
 * OnFrameworkInitialized builds the prompt hidden from its prefab, and Tick does nothing until
 * then. Each tick re-evaluates from scratch and stops at the first chair that qualifies.
 */
using System;
using System.Collections.Generic;
using Framework.ES;
using Framework.Tick;
using Svelto.Context;
using UnityEngine;

internal sealed class SeatPromptEngine : IEngine, ITickable, IWaitForFrameworkInitialization
{
    private List<CubeChair> chairs;
    private CubeLauncher launcher;
    private bool promptVisible;
    private GameObject prompt;
    private GameObjectFactory gameObjectFactory;
    private bool initialized;

    public SeatPromptEngine(GameObjectFactory gameObjectFactory, AutoRepairModel autoRepairModel)
    {
        this.gameObjectFactory = gameObjectFactory;
        this.initialized = false;
        this.chairs = new List<CubeChair>();
    }

    public Type[] AcceptedComponents() => new Type[2]
    {
      typeof (CubeChair),
      typeof (CubeLauncher)
    };

    public void OnFrameworkInitialized()
    {
        this.prompt = this.gameObjectFactory.Build(Prefabs.SeatPrompt);
        this.prompt.SetActive(false);
        this.initialized = true;
    }

    public void Add(IComponent component)
    {
        if (component is CubeChair)
            this.chairs.Add(component as CubeChair);
        if (!(component is CubeLauncher))
            return;
        // Only one launcher is kept: a later one replaces it, and removing any launcher clears the
        // field.
        this.launcher = component as CubeLauncher;
    }

    public void Remove(IComponent component)
    {
        if (component is CubeChair)
            this.chairs.Remove(component as CubeChair);
        if (!(component is CubeLauncher))
            return;
        this.launcher = null;
    }

    public void Tick(float deltaTime)
    {
        if (!this.initialized)
            return;
        this.promptVisible = false;
        // Unity's == on the launcher also treats a destroyed object as null.
        if (this.chairs.Count > 0 && this.launcher != (UnityEngine.Object)null)
        {
            foreach (CubeChair chair in this.chairs)
            {
                Vector3 chairPosition = chair.transform.position;
                Vector3 launcherPosition = this.launcher.transform.position;
                Vector3 forward = this.launcher.transform.forward;
                Vector3 offset = chairPosition - launcherPosition;
                // Squared distances avoid a square root: a near distance of 2 is compared as
                // sqrMagnitude below 4. Inside that radius, direction does not matter.
                if ((double)offset.sqrMagnitude < (double)chair.nearDistanceCheck * (double)chair.nearDistanceCheck)
                {
                    this.promptVisible = true;
                    break;
                }
                if ((double)offset.sqrMagnitude < (double)chair.farDistanceCheck * (double)chair.farDistanceCheck)
                {
                    Vector3 normalized = offset.normalized;
                    // Beyond near but within far range, the launcher's forward must point toward
                    // the chair: a cosineAngleCheck of 0.5 accepts offsets within 60 degrees.
                    if ((double)Vector3.Dot(normalized, forward) > (double)chair.cosineAngleCheck)
                    {
                        this.promptVisible = true;
                        break;
                    }
                }
            }
        }
        if (this.promptVisible)
            this.prompt.SetActive(true);
        else
        {
            if (!this.prompt.activeSelf)
                return;
            this.prompt.SetActive(false);
        }
    }
}
