/*
 * Records whether any camera renders this object, via Unity's visibility callbacks, for polling
 * through IsVisible.
 */
using UnityEngine;

internal sealed class VisibilityTracker : MonoBehaviour
{
	void OnBecameVisible()
	{
		SetVisible(true);
	}

	void OnBecameInvisible()
	{
		SetVisible(false);
	}

	void SetVisible(bool isVisible)
	{
		visible = isVisible;
	}

	public bool IsVisible()
	{
		return visible;
	}

	bool visible;
}
