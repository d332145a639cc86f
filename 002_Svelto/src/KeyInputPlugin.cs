/*
 * Polls the keyboard once per Execute and hands the keys that went down this frame to every
 * registered IKeyStateInput component. The pressed-key dictionary is a single instance that is
 * cleared and refilled on each call, so listeners see only the current frame's keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

internal sealed class KeyInputPlugin : Framework.ES.IComponent, IInputPlugin
{
    private Action<Dictionary<KeyCode, bool>> keysPressed;

    /// <summary>
    /// A shared no-op handler keeps keysPressed non-null when no component is registered.
    /// </summary>
    private static Action<Dictionary<KeyCode, bool>> emptyHandler;

    private Array keyCodes;

    private Dictionary<KeyCode, bool> pressedKeys;

    public KeyInputPlugin()
    {
        if(emptyHandler == null)
        {
            emptyHandler = new Action<Dictionary<KeyCode, bool>>(IgnoreKeys);
        }

        this.keysPressed = emptyHandler;
        // The full list of KeyCode values is fetched once here rather than on every frame.
        this.keyCodes = Enum.GetValues(typeof(KeyCode));
        this.pressedKeys = new Dictionary<KeyCode, bool>();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    private void AddKeysListener(Action<Dictionary<KeyCode, bool>> listener)
    {
        this.keysPressed = (Action<Dictionary<KeyCode, bool>>)Delegate.Combine(this.keysPressed, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    private void RemoveKeysListener(Action<Dictionary<KeyCode, bool>> listener)
    {
        this.keysPressed = (Action<Dictionary<KeyCode, bool>>)Delegate.Remove(this.keysPressed, listener);
    }

    public void RegisterComponent(IInputComponent component)
    {
        if(component is IKeyStateInput)
        {
            // Components that do not implement IKeyStateInput are ignored.
            this.keysPressed += new Action<Dictionary<KeyCode, bool>>((component as IKeyStateInput).UpdateKeyStates);
        }
    }

    public void UnregisterComponent(IInputComponent component)
    {
        if(component is IKeyStateInput)
        {
            // Removal matches a delegate with the same target and method, so this undoes the
            // registration of the same component.
            this.keysPressed -= new Action<Dictionary<KeyCode, bool>>((component as IKeyStateInput).UpdateKeyStates);
        }
    }

    public void Execute()
    {
        int i;
        KeyCode key;
        this.pressedKeys.Clear();
        // Skips scanning every key code on frames where nothing went down, but listeners are still
        // called with the empty dictionary.
        if(Input.anyKeyDown)
        {
            for(i = 0; i < this.keyCodes.Length; i++)
            {
                key = (KeyCode)(int)this.keyCodes.GetValue(i);
                if(Input.GetKeyDown(key))
                {
                    this.pressedKeys[key] = true;
                }
            }
        }

        this.keysPressed(this.pressedKeys);
        return;
    }

    private static void IgnoreKeys(Dictionary<KeyCode, bool> keys)
    {
        return;
    }
}
