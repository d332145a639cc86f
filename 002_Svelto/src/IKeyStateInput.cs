/*
 * Input component fed a map of key codes to pressed states.
 */
using System.Collections.Generic;
using UnityEngine;

internal interface IKeyStateInput : Framework.ES.IComponent, IInputComponent {
    void UpdateKeyStates(Dictionary<KeyCode, bool> keyStates);
}
