/*
 * Holds only an inspector flag, alwaysHide, with no behaviour of its own.
 */
using UnityEngine;

public sealed class DestroyOnDummyCube : MonoBehaviour
{
	public bool alwaysHide;
}
