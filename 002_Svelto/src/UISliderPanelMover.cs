/*
 * Scrolls a panel with a slider; panelSize is the scroll area the layout set for its content.
 */
using UnityEngine;

public sealed class UISliderPanelMover : MonoBehaviour
{
	public Vector2 panelSize;
}
