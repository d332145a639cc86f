/*
 * On a click of a category tab, sends the tab's cube category to the nearest IChainListener on this
 * object or above it (the layout that shows the category).
 */
using UnityEngine;
using Svelto.Communication.SignalChain;

public sealed class UIToggleButtonBroadcaster : MonoBehaviour
{
	public void OnClick()
	{
		UICubeCategoryButton categoryButton = GetComponent<UICubeCategoryButton>();
		new BubbleSignal<IChainListener>(transform).TargetedDispatch(categoryButton.cubeCategory);
	}
}
