/*
 * Unlocked-cube data: builds a load service request, takes arrays of unlocked node ids, reports
 * them through OnNodesUnlocked and answers IsCubeUnlocked.
 */
using Svelto.ServiceLayer;
using System;
using System.Collections.Generic;

public interface IUnlockedCubesData
{
    event Action<uint[]> OnNodesUnlocked;

    Action RunWhenUnlockedCubesLoaded { set; }

    void UnlockNodes(uint[] unlockedNodes);

    IServiceRequest CreateLoadDataServiceRequest();

    bool IsCubeUnlocked(CubeTypeID cube);

    /// <summary>
    /// Unlock request with three outcomes: success with node ids and a uint map, a valid-error
    /// callback, or a failure with ServiceBehaviour.
    /// </summary>
    void RequestUnlockCube(uint cubeId, uint tier, Action<uint[], Dictionary<uint, uint>> onSuccess, Action onValidError, Action<ServiceBehaviour> onFailure);
}
