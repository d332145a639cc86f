using System;
using Framework.ES;
using UnityEngine;

internal sealed class CharacterInputPlugin : IComponent, IInputPlugin
{
	private bool inputEnabled = true;

	private bool isKeyLocked = true;

	private int zoomCounter;

	private int zoomCounterNeg;

	private Action<InputCharacterData> toBeCalled = delegate
	{
	};

	public CharacterInputPlugin(ICursorMode mode)
	{
		mode.OnSwitch += delegate(Mode m)
		{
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
		if (inputEnabled || isKeyLocked)
		{
			float axis = Input.GetAxis(StringDecoder.GetString(-62489324));
			if (axis != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.MOUSE_X, axis);
			}
			float axis2 = Input.GetAxis(StringDecoder.GetString(-62489334));
			if (axis2 != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.MOUSE_Y, axis2);
			}
		}
		if (inputEnabled)
		{
			float axis3 = Input.GetAxis(StringDecoder.GetString(-62489288));
			if (axis3 != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.HORIZONTAL, axis3);
			}
			float axis4 = Input.GetAxis(StringDecoder.GetString(-62489303));
			if (axis4 != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.VERTICAL, axis4);
			}
			bool button = Input.GetButton(StringDecoder.GetString(-62489128));
			if (button)
			{
				inputCharacterData.Set(CharacterInputAxis.JUMP, 1f);
			}
			bool button2 = Input.GetButton(StringDecoder.GetString(-62489133));
			if (button2)
			{
				inputCharacterData.Set(CharacterInputAxis.CROUCH, 1f);
			}
			bool button3 = Input.GetButton(StringDecoder.GetString(-62489152));
			if (button3)
			{
				inputCharacterData.Set(CharacterInputAxis.PULSE_AR, 1f);
			}
			bool button4 = Input.GetButton(StringDecoder.GetString(-62489098));
			if (button4)
			{
				inputCharacterData.Set(CharacterInputAxis.TOGGLE_LIGHT, 1f);
			}
			float axis5 = Input.GetAxis(StringDecoder.GetString(-62489119));
			if (axis5 != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.FIRE_1, axis5);
			}
			float axis6 = Input.GetAxis(StringDecoder.GetString(-62489195));
			inputCharacterData.Set(CharacterInputAxis.FIRE_2, axis6);
			float axis7 = Input.GetAxis(StringDecoder.GetString(-62489236));
			if (axis7 != 0f)
			{
				inputCharacterData.Set(CharacterInputAxis.ZOOM_IN_OUT, axis7);
			}
			float axis8 = Input.GetAxis(StringDecoder.GetString(-62489206));
			int zoomInSteps;
			if (axis8 != 0f)
			{
				zoomInSteps = Mathf.FloorToInt(axis8 / 0.1f);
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
			float axis9 = Input.GetAxis(StringDecoder.GetString(-62489160));
			int zoomOutSteps;
			if (axis9 != 0f)
			{
				zoomOutSteps = Mathf.FloorToInt(axis9 / 0.1f);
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
			bool button5 = Input.GetButton(StringDecoder.GetString(-62489169));
			if (button5)
			{
				inputCharacterData.Set(CharacterInputAxis.SPOT, 1f);
			}
			bool button6 = Input.GetButton(StringDecoder.GetString(-62489182));
			if (button6)
			{
				inputCharacterData.Set(CharacterInputAxis.RELOAD, 1f);
			}
			bool button7 = Input.GetButton(StringDecoder.GetString(-62489513));
			if (button7)
			{
				inputCharacterData.Set(CharacterInputAxis.SELECT_CUBE, 1f);
			}
		}
		toBeCalled(inputCharacterData);
	}
}
