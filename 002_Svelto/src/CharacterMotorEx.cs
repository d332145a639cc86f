/*
 * The motor of a character: it holds the move direction, jump and crouch that an input controller
 * gives it each frame.
 */
using UnityEngine;

internal sealed class CharacterMotorEx : MonoBehaviour
{
    public Vector3 InputMoveDirection { get; set; }
    public bool InputJump { get; set; }
    public bool InputCrouch { get; set; }
}
