/*
 * Moves the progress slider to each value that the level advancement controller reports through
 * the callback registered in Start.
 */
using UnityEngine;
using Svelto.IoC;

// Update the HUDs progress bar showing how much more xp the player needs to reach the next level
public sealed class HUDPlayerLevelProgress : MonoBehaviour
{
    public UISlider playerLevelProgressBar = null;
    private IPlayerLevelAdvancementController _playerLevelAdvancementController = null;

    [Inject]
    public IPlayerLevelAdvancementController playerLevelAdvancementController {private get {return _playerLevelAdvancementController; } set { _playerLevelAdvancementController = value; } }

    void Start ()
    {
        playerLevelAdvancementController.OnPlayerLevelProgressLoaded(ProgressLoaded);
    }

    private void ProgressLoaded(float newProgress)
    {
        // The value goes straight to the NGUI slider, whose value runs from 0 to 1, so the
        // controller must report a fraction.
        playerLevelProgressBar.value = newProgress;
    }
}
