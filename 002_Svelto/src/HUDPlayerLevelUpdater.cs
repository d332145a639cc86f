/*
 * Shows the player's level as text. The text is refreshed by a callback registered with
 * IPlayerLevel in Start and unregistered in OnDestroy, so no update reaches a destroyed label.
 */
using UnityEngine;
using Svelto.IoC;

// Update the HUDs current player level based on attributes
public sealed class HUDPlayerLevelUpdater : MonoBehaviour
{
    private IPlayerLevel _playerLevel = null;

    public UILabel playerLevelValueLabel = null;

    [Inject]
    public IPlayerLevel playerLevel {private get {return _playerLevel; } set { _playerLevel = value; } }

    void Start ()
    {
        playerLevel.OnPlayerLevelChanged(OnPlayerLevelChanged);
    }

    void OnDestroy()
    {
        playerLevel.UnregisterOnPlayerLevelChanged(OnPlayerLevelChanged);
    }

    void OnPlayerLevelChanged(uint newLevel)
    {
        playerLevelValueLabel.text = newLevel.ToString();
    }
	
}
