/*
 * On an NGUI click, dispatches the message string through a BubbleSignal created on this transform
 * in Start. AddTo puts such a button, named, under a view that lists loaded items (one already
 * there is kept).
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

	public static void AddTo(Transform parent, string name, string message)
	{
		if (parent.Find(name) != null)
			return;
		GameObject button = new GameObject(name);
		button.transform.parent = parent;
		button.AddComponent<DispatchUIMessageOnClick>().message = message;
	}

}
