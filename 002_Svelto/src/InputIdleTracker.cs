/// <summary>
/// Reports to analytics through TrackThrottledTip whenever character input has a nonzero vertical
/// or horizontal axis.
/// </summary>
internal sealed class InputIdleTracker : CharacterInputComponent, Framework.ES.IComponent, IInputComponent
{
	public InputIdleTracker()
	{
	}

	public void HandleCharacterInput(InputCharacterData input)
	{
		if (input[CharacterInputAxis.VERTICAL] != 0f || input[CharacterInputAxis.HORIZONTAL] != 0f)
		{
			Analytics.TrackThrottledTip();
		}
	}
}
