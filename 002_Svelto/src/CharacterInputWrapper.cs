/*
 * A character's controls, as each frame's character input sets them: the two movement axes, jump
 * and crouch.
 */
using UnityEngine;

internal sealed class CharacterInputWrapper : MonoBehaviour, CharacterInputComponent
{
    public float horizontalAxis { get; private set; }
    public float verticalAxis { get; private set; }
    public bool jump { get; private set; }
    public bool crouch { get; private set; }

    public void HandleCharacterInput(InputCharacterData data)
    {
        horizontalAxis = data[CharacterInputAxis.HORIZONTAL];
        verticalAxis = data[CharacterInputAxis.VERTICAL];
        jump = data[CharacterInputAxis.JUMP] != 0f;
        crouch = data[CharacterInputAxis.CROUCH] != 0f;
    }
}
