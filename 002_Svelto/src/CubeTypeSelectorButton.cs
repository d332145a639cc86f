/*
 * Plays the pressed animation on its container when clicked.
 */
using UnityEngine;

public sealed class CubeTypeSelectorButton : MonoBehaviour {

	public GameObject AnimationContainer;
	string clickAnimationName = "UIAnimation_StaticButton2Pressed";

	void OnClick(){
		AnimationContainer.animation.Play(clickAnimationName);
	}
}
