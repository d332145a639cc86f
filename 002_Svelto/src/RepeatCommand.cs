/*
 * Sends the item's pitch to the event hub, then fires reset events and one final start event for
 * the item's index. The count is the pitch truncated to an integer. Example: a pitch of 3.7 gives
 * 3, so it sends reset, reset, start.
 */
using Svelto.IoC;

internal sealed class RepeatCommand : CommandBase, ICommand
{
	private ItemData _item;
	
	[Inject] public KeyedEventHub Sequencer { private get { return _sequencer; } set { _sequencer = value; } }
	
	private KeyedEventHub _sequencer;
	
	public ICommand Chain<T>(T value)
	{
		_item = (value as ItemData);
		return this;
	}
	
	public void Execute()
	{
		Sequencer.InvokeFloat(_item.Index, _item.Pitch);
		// When the truncated pitch is below 1, the loop body never runs and only InvokeFloat
		// happens.
		for (int i = (int)_item.Pitch, j = 1; j <= i; j++)
		{
			if (j == i)
			{
				Sequencer.InvokeStart(_item.Index);
			}
			else
			{
				Sequencer.InvokeReset(_item.Index);
			}
		}
	}
}
