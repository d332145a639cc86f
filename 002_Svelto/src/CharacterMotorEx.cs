/*
 * The motor of a character: it holds the move direction, jump and crouch that an input controller
 * gives it each frame, and walks the character along the move direction, taken in the character's
 * own facing, at speed units a second (set in the scene).
 */
using UnityEngine;

internal sealed class CharacterMotorEx : MonoBehaviour
{
    public float speed;

    public Vector3 InputMoveDirection { get; set; }
    public bool InputJump { get; set; }
    public bool InputCrouch { get; set; }

    void Update()
    {
        transform.position += transform.TransformDirection(InputMoveDirection) * speed * Time.deltaTime;
    }
}
