/*
 * Turns character input into fire commands: after each frame's updates it has the held
 * FireTiming process the frame with this GameObject, and whenever an input sample's Fire value
 * exceeds 0.5 it calls TriggerFire. The four injected references are only stored and exposed.
 */
using UnityEngine;
using Svelto.IoC;
using Framework.ES;

public class FireTimingMonoBehaviour : MonoBehaviour, CharacterInputComponent, IComponent, IInputComponent
{

    /// <summary>
    /// Must be set before the first LateUpdate or input sample, since both dereference it.
    /// </summary>
    internal FireTiming fireTiming;
    RailGunAudio _motorRegistry;
    LobbyCountdown _animationBridge;
    ChunkRepository _weaponSwitcher;
    PlayerInventory _inventoryLink;
    
    [Inject]
    internal RailGunAudio MotorRegistry
    {
        set { _motorRegistry = value; }
        get { return _motorRegistry; }
    }

    [Inject]
    internal LobbyCountdown AnimationBridge
    {
        set { _animationBridge = value; }
        get { return _animationBridge; }
    }

    [Inject]
    internal ChunkRepository WeaponSwitcher
    {
        set{_weaponSwitcher = value;}
        get{return _weaponSwitcher;}
    }

    [Inject]
    internal PlayerInventory InventoryLink
    {
        set{_inventoryLink = value;}
        get{return _inventoryLink;}
    }

    void LateUpdate()
    {
        fireTiming.ProcessFrame(gameObject);
    }

    public void HandleCharacterInput(InputCharacterData data)
    {
        // Treats the analogue value as pressed only above half; exactly 0.5 does not fire, and
        // every sample while held fires again.
        if(data.data[(int)CharacterInputAxis.FIRE_1]>.5f)
        {
            fireTiming.TriggerFire();
        }
    }
}
