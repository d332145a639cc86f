/*
 * Turns on every object in gameObjects once the injected LobbyCountdown reports it is locked,
 * either immediately in Start or later through OnCountdownFinished.
 */
using UnityEngine;

public sealed class ActivateGameObjectsOnGameStarted : MonoBehaviour
{
    public GameObject[] gameObjects;

    LobbyCountdown _gameState;
    
    [Svelto.IoC.Inject]
    internal LobbyCountdown GameStatus
    {
        private get { return _gameState; }
        set { _gameState = value;}
    }
    
    public void Start ()
    {
        if (this.GameStatus.IsLocked ())
        {
            ActivateGameObjects ();
        }
        else
        {
            // The objects stay inactive until the countdown's finish event calls
            // ActivateGameObjects.
            this.GameStatus.OnCountdownFinished += ActivateGameObjects;
        }
    }
    
    void ActivateGameObjects ()
    {
        foreach (GameObject gameObject in gameObjects)
        {
            gameObject.SetActive(true);
        }
    }
}
