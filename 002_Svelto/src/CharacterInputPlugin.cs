/*
 * Polls Unity input once per Execute call, packs axes and held buttons into a fresh
 * InputCharacterData, and hands it to every registered CharacterInputComponent. The cursor mode
 * given to the constructor decides what is read: Lock reads everything, LockNoKeyInput reads only
 * mouse look, and any other mode sends an empty packet. The zoom counters persist across calls, so
 * the stepped zoom axes emit once per step instead of every frame.
 */
using System;
using Framework.ES;
using UnityEngine;

internal sealed class CharacterInputPlugin : IComponent, IInputPlugin
{
	/// <summary>
	/// Both flags start true, so before the first mode switch both mouse look and keys are read.
	/// </summary>
	private bool inputEnabled = true;

	private bool isKeyLocked = true;

	private int zoomCounter;

	private int zoomCounterNeg;

	/// <summary>
	/// The empty handler keeps the delegate non-null, so Execute can invoke it with no components
	/// registered.
	/// </summary>
	private Action<InputCharacterData> toBeCalled = delegate
	{
	};

	public CharacterInputPlugin(ICursorMode mode)
	{
		mode.OnSwitch += delegate(Mode m)
		{
			// Both flags are cleared before the mode is tested, so a mode other than the two named
			// ones disables all reading.
			inputEnabled = false;
			isKeyLocked = false;
			if (m == Mode.Lock)
			{
				inputEnabled = true;
			}
			else if (m == Mode.LockNoKeyInput)
			{
				isKeyLocked = true;
			}
		};
	}

	public void RegisterComponent(IInputComponent component)
	{
		if (component is CharacterInputComponent)
		{
			toBeCalled += (component as CharacterInputComponent).HandleCharacterInput;
		}
	}

	public void UnregisterComponent(IInputComponent component)
	{
		if (component is CharacterInputComponent)
		{
			toBeCalled -= (component as CharacterInputComponent).HandleCharacterInput;
		}
	}

	public void Execute()
	{
		InputCharacterData inputCharacterData = new InputCharacterData();
		// Mouse look needs only one of the two flags, so it is read in both lock modes.
		if (inputEnabled || isKeyLocked)
		{
			float mouseX = Input.GetAxis(StringDecoder.GetString(-62489324));
			if (mouseX != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.MOUSE_X, mouseX);
			}
			float mouseY = Input.GetAxis(StringDecoder.GetString(-62489334));
			if (mouseY != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.MOUSE_Y, mouseY);
			}
		}
		if (inputEnabled)
		{
			float horizontal = Input.GetAxis(StringDecoder.GetString(-62489288));
			if (horizontal != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.HORIZONTAL, horizontal);
			}
			float vertical = Input.GetAxis(StringDecoder.GetString(-62489303));
			if (vertical != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.VERTICAL, vertical);
			}
			bool jump = Input.GetButton(StringDecoder.GetString(-62489128));
			if (jump)
			{
				inputCharacterData.Set(CharacterInputAxis.JUMP, 1f);
			}
			bool crouch = Input.GetButton(StringDecoder.GetString(-62489133));
			if (crouch)
			{
				inputCharacterData.Set(CharacterInputAxis.CROUCH, 1f);
			}
			bool pulse = Input.GetButton(StringDecoder.GetString(-62489152));
			if (pulse)
			{
				inputCharacterData.Set(CharacterInputAxis.PULSE_AR, 1f);
			}
			bool toggleLight = Input.GetButton(StringDecoder.GetString(-62489098));
			if (toggleLight)
			{
				inputCharacterData.Set(CharacterInputAxis.TOGGLE_LIGHT, 1f);
			}
			float fire1 = Input.GetAxis(StringDecoder.GetString(-62489119));
			if (fire1 != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.FIRE_1, fire1);
			}
			float fire2 = Input.GetAxis(StringDecoder.GetString(-62489195));
			// Unlike the other axes, FIRE_2 is stored even when its value is zero.
			inputCharacterData.Set(CharacterInputAxis.FIRE_2, fire2);
			float zoom = Input.GetAxis(StringDecoder.GetString(-62489236));
			if (zoom != 0f)
			{
				// A stepped zoom pulse below can overwrite this value in the same call, because it
				// sets the same axis.
				inputCharacterData.Set(CharacterInputAxis.ZOOM_IN_OUT, zoom);
			}
			float zoomIn = Input.GetAxis(StringDecoder.GetString(-62489206));
			int zoomInSteps;
			if (zoomIn != 0f)
			{
				// The axis is cut into steps of 0.1. For example, 0.35 gives step 3, which emits
				// +1 only if it beats the recorded step. Holding at 0.35 therefore emits once,
				// reaching 0.45 emits again, and a zero reading resets the counter.
				zoomInSteps = Mathf.FloorToInt(zoomIn / 0.1f);
				if (zoomInSteps > zoomCounter)
				{
					inputCharacterData.Set(CharacterInputAxis.ZOOM_IN_OUT, 1f);
					zoomCounter = zoomInSteps;
				}
			}
			else
			{
				zoomCounter = 0;
			}
			float zoomOut = Input.GetAxis(StringDecoder.GetString(-62489160));
			int zoomOutSteps;
			if (zoomOut != 0f)
			{
				// Mirrors the zoom-in logic with its own counter, emitting -1 instead.
				zoomOutSteps = Mathf.FloorToInt(zoomOut / 0.1f);
				if (zoomOutSteps > zoomCounterNeg)
				{
					inputCharacterData.Set(CharacterInputAxis.ZOOM_IN_OUT, -1f);
					zoomCounterNeg = zoomOutSteps;
				}
			}
			else
			{
				zoomCounterNeg = 0;
			}
			bool spot = Input.GetButton(StringDecoder.GetString(-62489169));
			if (spot)
			{
				inputCharacterData.Set(CharacterInputAxis.SPOT, 1f);
			}
			bool reload = Input.GetButton(StringDecoder.GetString(-62489182));
			if (reload)
			{
				inputCharacterData.Set(CharacterInputAxis.RELOAD, 1f);
			}
			bool selectCube = Input.GetButton(StringDecoder.GetString(-62489513));
			if (selectCube)
			{
				inputCharacterData.Set(CharacterInputAxis.SELECT_CUBE, 1f);
			}
		}
		// Listeners get the packet on every call, even when nothing was read.
		toBeCalled(inputCharacterData);
	}
}
