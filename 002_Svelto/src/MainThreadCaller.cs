/*
 * Singleton front for MainThreadBehaviour. Init finds or creates the MainThreadDispatch GameObject
 * and its behaviour, and PushAction forwards actions to it to run in a later Update. Instance is
 * null until Init runs; calling Init again replaces the instance but reuses the existing object
 * and component.
 */
using System;
using UnityEngine;

public sealed class MainThreadCaller
{
	private MainThreadBehaviour _mtb;

	private static MainThreadCaller _instance;

	public static MainThreadCaller Instance
	{
		get
		{
			return MainThreadCaller._instance;
		}
	}

	public static void Init()
	{
		MainThreadCaller._instance = new MainThreadCaller();
		GameObject gameObject = GameObject.Find("MainThreadDispatch");
		if (gameObject == null)
		{
			gameObject = new GameObject("MainThreadDispatch");
		}
		MainThreadCaller._instance._mtb = gameObject.GetComponent<MainThreadBehaviour>();
		if (MainThreadCaller._instance._mtb == null)
		{
			MainThreadCaller._instance._mtb = gameObject.AddComponent<MainThreadBehaviour>();
		}
	}

	public void PushAction(Action action)
	{
		this._mtb.Enqueue(action);
	}
}
