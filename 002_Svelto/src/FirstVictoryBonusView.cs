/*
 * Marker view that hands itself to its presenter once injection finishes, places itself one unit
 * above the driving-seat transform, and is shown or hidden by the presenter; on destroy it
 * unsubscribes from the presenter.
 */
using UnityEngine;
using Svelto.IoC;
using Svelto.Context;

public class FirstVictoryBonusView : MonoBehaviour, ControllerBase
{
    FirstVictoryBonusPresenter _bonusRegistry;
    DrivingSeatTracker _spawnAnchor;

    [Inject]
    internal FirstVictoryBonusPresenter BonusRegistry
    {
        set{_bonusRegistry = value;}
        private get{return _bonusRegistry;}
    }

    [Inject]
    internal DrivingSeatTracker SpawnAnchor
    {
        set{_spawnAnchor = value;}
        private get{return _spawnAnchor;}
    }


    /// <summary>
    /// Runs after injection, so BonusRegistry is already set when SetView is called.
    /// </summary>
    public void OnDependenciesInjected()
    {
        BonusRegistry.SetView(this);
    }

    void Start()
    {
        Transform enemy = SpawnAnchor.GetDrivingSeatTransform();
        // With no seat transform the marker keeps whatever position it had.
        if(enemy != null)
        {
            transform.position = enemy.position + Vector3.up;
        }
    }

    void OnDestroy()
    {
        BonusRegistry.Unsubscribe();
    }

    public void Hide ()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        // Position is taken again on every Show because the seat may have moved since Start.
        Transform enemy = SpawnAnchor.GetDrivingSeatTransform();
        if(enemy != null)
        {
            transform.position = enemy.position + Vector3.up; 
        }

        gameObject.SetActive(true);        
    }
}
