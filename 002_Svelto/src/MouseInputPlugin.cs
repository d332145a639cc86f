/*
 * Polls Unity's mouse state on each Execute call and broadcasts it to registered components.
 * Button events go to MouseButtonComponent handlers, and non-zero scroll values go to
 * IHandleMouseWheel handlers. Registering subscribes the component's handler methods to private
 * events, and unregistering removes them. A component that implements both receives both kinds of
 * event.
 */
using System;
using UnityEngine;

internal sealed class MouseInputPlugin : Framework.ES.IComponent, IInputPlugin
{
	private event Action<InputMouseData> onMouseButton;

	private event Action<float> onMouseWheel;

	public MouseInputPlugin()
	{
		// Both events start with an empty delegate, so Execute can invoke them without null
		// checks, even after every component has unregistered.
		onMouseButton = delegate
		{
		};
		onMouseWheel = delegate
		{
		};
	}

	public void RegisterComponent(IInputComponent component)
	{
		if (component is MouseButtonComponent)
		{
			onMouseButton += ((MouseButtonComponent)component).HandleButton;
		}
		if (component is IHandleMouseWheel)
		{
			onMouseWheel += ((IHandleMouseWheel)component).HandleWheel;
		}
	}

	public void UnregisterComponent(IInputComponent component)
	{
		if (component is MouseButtonComponent)
		{
			onMouseButton -= ((MouseButtonComponent)component).HandleButton;
		}
		if (component is IHandleMouseWheel)
		{
			onMouseWheel -= ((IHandleMouseWheel)component).HandleWheel;
		}
	}

	public void Execute()
	{
		// On a fresh press, CLICK and then DOWN are both sent in the same frame, because
		// GetMouseButton is also true then.
		if (Input.GetMouseButtonDown(0))
		{
			onMouseButton(new InputMouseData(MouseButton.LEFT, MouseButtonState.CLICK, Input.mousePosition));
		}
		if (Input.GetMouseButton(0))
		{
			onMouseButton(new InputMouseData(MouseButton.LEFT, MouseButtonState.DOWN, Input.mousePosition));
		}
		if (Input.GetMouseButtonDown(1))
		{
			onMouseButton(new InputMouseData(MouseButton.RIGHT, MouseButtonState.CLICK, Input.mousePosition));
		}
		if (Input.GetMouseButton(1))
		{
			onMouseButton(new InputMouseData(MouseButton.RIGHT, MouseButtonState.DOWN, Input.mousePosition));
		}
		// Only the right button reports an UP state; the left and middle buttons never send one.
		if (Input.GetMouseButtonUp(1))
		{
			onMouseButton(new InputMouseData(MouseButton.RIGHT, MouseButtonState.UP, Input.mousePosition));
		}
		if (Input.GetMouseButtonDown(2))
		{
			onMouseButton(new InputMouseData(MouseButton.MIDDLE, MouseButtonState.CLICK, Input.mousePosition));
		}
		if (Input.GetMouseButton(2))
		{
			onMouseButton(new InputMouseData(MouseButton.MIDDLE, MouseButtonState.DOWN, Input.mousePosition));
		}
		// Only non-zero scroll values are forwarded, so wheel handlers never receive 0.
		if (Input.GetAxis("Mouse ScrollWheel") != 0f)
		{
			onMouseWheel(Input.GetAxis("Mouse ScrollWheel"));
		}
	}
}
