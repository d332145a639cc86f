/*
 * Turns the behaviours under this GameObject on or off whenever the injected ICursorMode switches
 * mode. Start subscribes OnSwitchMode to OnSwitch, so injection must happen before Start, and
 * OnDestroy unsubscribes. In Lock mode children are enabled and told OnGUIEnable; in any other
 * mode they are disabled and told OnGUIDisable.
 */
using UnityEngine;
using Svelto.IoC;

public sealed class DisableOnGUIOpen : MonoBehaviour
{
	// ------------------------------------------------- Objects

	[Inject] ICursorMode _cursorMode;

	// ==================================================================
	// Methods
	// ------------------------------------------------ Unity Functions


	void Start()
	{
		_cursorMode.OnSwitch += OnSwitchMode;
	}

	void OnDestroy()
	{
		if (_cursorMode != null)
		{
			_cursorMode.OnSwitch -= OnSwitchMode;
		}
	}

	// ==================================================================
	// Helpers
	// ---------------------------------------------------- On Switch

	void OnSwitchMode(Mode mode)
	{
		// Disable/Enable all child UI components. 

		MonoBehaviour[] children = GetComponentsInChildren<MonoBehaviour>();

		foreach (var child in children)
		{
			if (child is IHandleGUIDisabler)
			{
				IHandleGUIDisabler childHandled = child as IHandleGUIDisabler;

				if (mode == Mode.Lock)
				{
					childHandled.OnGUIEnable();
				}
				else
				{
					childHandled.OnGUIDisable();
				}
			}
   
			// Components tagged CursorBehaviourFriend keep their enabled state but still receive
			// the IHandleGUIDisabler callbacks above. GetComponentsInChildren also returns
			// components on this GameObject, this one included.
			if (child.tag != PellelixGameTags.CursorBehaviourFriend)
			{
				child.enabled = mode == Mode.Lock;
			}
		}
	}

	// ==================================================================
	// Accessors
	// --------------------------------------------------- Injected

	[Inject]
	public ICursorMode cursorMode { private get { return _cursorMode; } set { _cursorMode = value; } }

}
