/*
 * Broadcasts float pairs to subscribed handlers. The synchronized attribute serializes
 * subscription changes, while Publish invokes the current delegate without a lock. The empty
 * initial handler keeps the delegate non-null.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class FloatEventBus
{
	private Action<float, float> onInputHappened = delegate
	{
	};

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddHandler(Action<float, float> action)
	{
		onInputHappened += action;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveHandler(Action<float, float> action)
	{
		onInputHappened -= action;
	}

	public void Publish(float shipInstanceHashcode, float axisValue)
	{
		onInputHappened(shipInstanceHashcode, axisValue);
	}
}
