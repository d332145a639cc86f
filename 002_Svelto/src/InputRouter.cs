/*
 * Polls Unity's Input buttons on each Execute call and forwards presses and releases to input
 * components registered by type. Registering or unregistering adds or removes the matching handler
 * on one of four delegates. A component that is several of these types is wired to each one.
 */
using UnityEngine;

sealed class InputRouter : Framework.ES.IComponent, IInputPlugin
{
    public InputRouter() 
    {
        // The empty delegates keep Execute from failing when no component of a type is registered.
        _nitroed = delegate { };
        _launchSetPiecePressed = delegate { };
        _launchSetPieceReleased = delegate {};
        _resetMovementPressed = delegate {};
    }

    public void RegisterComponent(IInputComponent component)
    {
        if (component is ToggleInputComponent)
            _nitroed += (component as ToggleInputComponent).OnNitro;

        if (component is ActionInputComponent)
            _launchSetPiecePressed += (component as ActionInputComponent).OnFire;

        if (component is SecondaryInputComponent)
            _resetMovementPressed += (component as SecondaryInputComponent).OnResetMovement;

        if (component is TertiaryInputComponent)
            _launchSetPieceReleased += (component as TertiaryInputComponent).OnFire;
    }

    public void UnregisterComponent(IInputComponent component)
    {
        if (component is ToggleInputComponent)
            _nitroed -= (component as ToggleInputComponent).OnNitro;

        if (component is ActionInputComponent)
            _launchSetPiecePressed -= (component as ActionInputComponent).OnFire;

        if (component is SecondaryInputComponent)
            _resetMovementPressed -= (component as SecondaryInputComponent).OnResetMovement;

        if (component is TertiaryInputComponent)
            _launchSetPieceReleased -= (component as TertiaryInputComponent).OnFire;
    }

    public void Execute()
    {
        // The else-if chain raises at most one event per call, in this priority: Nitro down, Nitro
        // up, Fire1 down, Fire1 up, Fire3 up. For example, pressing Nitro and Fire1 in the same
        // frame raises only the nitro event.
        if (Input.GetButtonDown("Nitro"))
        {
            _nitroed(true);
        }
        else if (Input.GetButtonUp("Nitro"))
        {
            _nitroed(false);
        }
        else if (Input.GetButtonDown("Fire1"))
        {
            _launchSetPiecePressed();
        }
        else if (Input.GetButtonUp("Fire1"))
        {
            _launchSetPieceReleased();
        }
        else if (Input.GetButtonUp("Fire3"))
        {
            // Fire3 acts only on release.
            _resetMovementPressed();
        }
    }

    System.Action<bool> _nitroed;

    System.Action _launchSetPiecePressed;
    System.Action _launchSetPieceReleased;

    System.Action _resetMovementPressed;
}
