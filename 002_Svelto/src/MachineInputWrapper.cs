/*
 * The controls of the local player's robot, as each frame's character input sets them: steering,
 * forward, up and down, mouse, fire, the HAR pulse and the light toggle.
 */
using UnityEngine;

internal sealed class MachineInputWrapper : MonoBehaviour, IMachineControl, CharacterInputComponent
{
    public float horizontalAxis { get; private set; }
    public float forwardAxis { get; private set; }
    public bool moveUpwards { get; private set; }
    public bool moveDown { get; private set; }
    public float mouseX { get; private set; }
    public float mouseY { get; private set; }
    public float fire1 { get; private set; }
    public bool pulseAR { get; set; }
    public bool toggleLight { get; private set; }

    public void HandleCharacterInput(InputCharacterData data)
    {
        horizontalAxis = data[CharacterInputAxis.HORIZONTAL];
        forwardAxis = data[CharacterInputAxis.VERTICAL];
        moveUpwards = data[CharacterInputAxis.JUMP] != 0f;
        moveDown = data[CharacterInputAxis.CROUCH] != 0f;
        mouseX = data[CharacterInputAxis.MOUSE_X];
        mouseY = data[CharacterInputAxis.MOUSE_Y];
        fire1 = data[CharacterInputAxis.FIRE_1];
        pulseAR = data[CharacterInputAxis.PULSE_AR] != 0f;
        toggleLight = data[CharacterInputAxis.TOGGLE_LIGHT] != 0f;
    }
}
