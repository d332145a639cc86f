/*
 * After injection, registers every assigned loading-screen prefab with the prefab factory under
 * its object name, passing this object as the third argument.
 */
using UnityEngine;
using Svelto.Context;
using Svelto.IoC;

public sealed class LoadingScreenSelector : MonoBehaviour, ControllerBase {
   
    public GameObject[] loadingScreens;

    [Inject]
    internal GameObjectFactory PrefabFactory
    {
        private get;
        set;
    }

    public void OnDependenciesInjected()
    {
        foreach (GameObject loadingScreen in loadingScreens)
        {
            PrefabFactory.AddPrefab(loadingScreen, loadingScreen.name, gameObject);
        }
    }
}
