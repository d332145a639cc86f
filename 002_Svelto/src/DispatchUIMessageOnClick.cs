/*
 * On an NGUI click, dispatches the message string through a BubbleSignal created on this transform
 * in Start.
 */
using UnityEngine;
using Svelto.Communication.SignalChain;

public sealed class DispatchUIMessageOnClick : MonoBehaviour
{
	public string message;

	BubbleSignal<Camera> _signals;

	void Start ()
	{
		_signals = new BubbleSignal<Camera>(this.transform);
	}

	void OnClick()
	{
		_signals.DeepDispatch(message);
	}

}
