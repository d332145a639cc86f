/*
 * On an NGUI click, sends the button's ButtonType: to every listener under the listener transform
 * when one is set, otherwise to the nearest IChainListener on this object or above it.
 */
using UnityEngine;
using Svelto.Communication.SignalChain;

public sealed class UIGenericButtonBroadcaster : MonoBehaviour
{
	public ButtonType buttonType;
	public Transform listener;

	void OnClick()
	{
		if (listener != null)
			new SignalChain(listener).Broadcast(buttonType);
		else
			new BubbleSignal<IChainListener>(transform).TargetedDispatch(buttonType);
	}
}
