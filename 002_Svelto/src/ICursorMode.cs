/*
 * Controls the cursor Mode through push and pop calls and raises OnSwitch with the new Mode.
 */
using System;

public interface ICursorMode
{
	event Action<Mode> OnSwitch;

	Mode currentMode { get; }

	void PushFreeMode();

	void PushNoKeyInputMode();

	void PopFreeMode();
}
