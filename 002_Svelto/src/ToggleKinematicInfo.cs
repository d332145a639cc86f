/*
 * The scene's kinematic-toggle settings that VisibleOnScreenData hands to the VisibleOnScreenManager;
 * nothing reads them.
 */
using UnityEngine;

public sealed class ToggleKinematicInfo : MonoBehaviour
{
}
