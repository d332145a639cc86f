/*
 * On hover, slides the category indicator to this button's height over 0.3 seconds.
 */
using UnityEngine;
using Holoville.HOTween;

public sealed class CubeSelectorCategoryButton : MonoBehaviour {
	public CubeCategory categoryType;
	public CubeSelectorLayout cubeSelectorLayout;
	public GameObject categoryIndicator;
	/// <summary>
	/// Static, so all buttons share one tween: a new hover first finishes the previous slide before
	/// starting its own.
	/// </summary>
	static Tweener indicatorTween;

	void OnHover(bool isOver){

		if (isOver) {
			if (indicatorTween != null && !indicatorTween.isComplete) {
				indicatorTween.Complete ();
			}
			Vector3 position;
			position = new Vector3 ();
			position = categoryIndicator.transform.position;
			position.y = transform.position.y;
			indicatorTween = HOTween.To (categoryIndicator.transform, .3f, new TweenParms ().Prop ("position", position).Ease (EaseType.EaseOutSine));
		}
	}
}
