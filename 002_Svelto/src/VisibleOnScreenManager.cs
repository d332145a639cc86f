/*
 * Copies the kinematicInfo assigned on this component into the injected VisibleOnScreenManager as
 * soon as injection completes, so the manager instance carries the inspector value.
 */
using UnityEngine;
using Svelto.IoC;

public sealed class VisibleOnScreenData : MonoBehaviour, ControllerBase
{
    [Inject]
    public VisibleOnScreenManager visiblityManager
    {
        private get { return _visiblityManager; }
        set { _visiblityManager = value; }
    }
    VisibleOnScreenManager _visiblityManager;

	public ToggleKinematicInfo kinematicInfo;
	
	public void OnDependenciesInjected()
    {
        visiblityManager.kinematicInfo = kinematicInfo;
    }
}

public sealed class VisibleOnScreenManager
{
    public ToggleKinematicInfo kinematicInfo;
}
