/*
 * Parent of a row of toggle tabs; layouts find the tabs under it.
 */
using UnityEngine;

public sealed class UIToggleButtonGroup : MonoBehaviour
{
}
