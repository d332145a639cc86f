/*
 * Shows and hides the controls help screen by switching its own game object on and off. Start
 * registers this instance with the injected ControlsComponent, so other code can reach it, and
 * then hides it. _active mirrors the visibility for IsActive.
 */
using UnityEngine;
using Svelto.Context;
using Svelto.IoC;

public sealed class ControlsScreen : MonoBehaviour 
{
    private bool _active;
    ControlsComponent _screens;
	
    ////////////////////////////////////////////////////////
    //Public Properties
    ////////////////////////////////////////////////////////


    [Inject]
    internal ControlsComponent Screens { private get { return _screens; } set { _screens = value; } }


    ////////////////////////////////////////////////////////
    //Unity
    ////////////////////////////////////////////////////////
    void Start () 
    {
	    Screens.ControlsView = this;
	    Hide ();
    }
    
    ////////////////////////////////////////////////////////
    //Public Interface
    ////////////////////////////////////////////////////////
    public void Show () 
    {
        _active = true;
        gameObject.SetActive(true);
        // Each Show also calls Analytics.TrackShopOpened.
        Analytics.TrackShopOpened();
    }
    
    public void Hide () 
    {
        _active = false;
        gameObject.SetActive(false);
    }
    
    public bool IsActive()
    {
        return _active;
    }
}
