/*
 * Declares an empty sealed component with no fields or methods.
 */
using UnityEngine;

public sealed class LocallyControlTeleportAway : MonoBehaviour
{
}
