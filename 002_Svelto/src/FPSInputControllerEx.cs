/*
 * Each frame copies movement axes, jump and crouch from the CharacterInputWrapper on the same
 * GameObject to the CharacterMotorEx, limiting the planar move vector to a length of at most one.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterInputWrapper))]
[AddComponentMenu("Character/FPS Input Controller")]
sealed public class FPSInputControllerEx : MonoBehaviour
{
    CharacterInputWrapper _characterInputWrapper;
    CharacterMotorEx _characterMotor;

	/// <summary>
	/// Both components are looked up once and cached for every Update.
	/// </summary>
	void Awake ()
    {
        _characterInputWrapper = GetComponent<CharacterInputWrapper>();
        _characterMotor        = GetComponent<CharacterMotorEx>();
	}

	void Update ()
    {
        // The horizontal axis maps to x and the vertical axis to z, with y fixed at zero, so input
        // never moves the character vertically.
        Vector3 directionVector = new Vector3(_characterInputWrapper.horizontalAxis,
                                              0,
                                              _characterInputWrapper.verticalAxis);

        // Normalize the input if it exceeds 1 in combined length:
        if(directionVector != Vector3.zero)
        {
            // Get the length of the directon vector and then normalize it
            // Dividing by the length is cheaper than normalizing when we already have the length anyway
            float directionLength = directionVector.magnitude;
            // The zero check above keeps this from dividing by zero. Axes (1, 1) have length about
            // 1.414 and become (0.707, 0, 0.707) at length 1, so diagonal input is no faster than
            // straight input; axes (0.5, 0) keep their length of 0.5.
            directionVector /= directionLength;
 
            // Make sure the length is no bigger than 1
            directionLength = Mathf.Min(1f, directionLength);
 
            // Multiply the normalized direction vector by the modified length
            directionVector *= directionLength;
        }

        _characterMotor.InputMoveDirection = directionVector;
		_characterMotor.InputJump = _characterInputWrapper.jump;
        _characterMotor.InputCrouch = _characterInputWrapper.crouch;
	}
}
