/*
 * Input handler that moves nothing: any nonzero vertical or horizontal axis value only triggers an
 * analytics notice.
 */
using Framework.ES;

internal sealed class OnlyGUISwitchingInputComponent : CharacterInputComponent, IComponent, IInputComponent
{
	public OnlyGUISwitchingInputComponent() : base()
	{

	}

	public void HandleCharacterInput(InputCharacterData data)
	{
		if (data[CharacterInputAxis.VERTICAL] != 0.0f || data[CharacterInputAxis.HORIZONTAL] != 0.0f)
		{
			Analytics.TrackThrottledNotice();
		}
	}
}
