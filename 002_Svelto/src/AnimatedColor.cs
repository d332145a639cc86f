/*
 * Forces the attached UIWidget's color to the public color on enable and again every LateUpdate,
 * overriding other changes, in edit mode too.
 */
using UnityEngine;

/// <summary>
/// Example script showing how to animate the color of a widget over time.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
	/// <summary>
	/// Target color.
	/// </summary>

	public Color color = Color.white;

	UIWidget mWidget;

	void OnEnable () { mWidget = GetComponent<UIWidget>(); LateUpdate(); }

	void LateUpdate() { mWidget.color = color; }
}
