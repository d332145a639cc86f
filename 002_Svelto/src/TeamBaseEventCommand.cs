/*
 * A team base's capture event from the game server, its team in the item's index, handed to that
 * team's handlers on the keyed event hub. The hub's invoke for the event is given when the command
 * is made (OnlineSessionBootstrapper).
 */
using System;

internal sealed class TeamBaseEventCommand : CommandBase, ICommand
{
	private readonly Action<int> _invoke;
	private ItemData _item;

	public TeamBaseEventCommand(Action<int> invoke)
	{
		_invoke = invoke;
	}

	public ICommand Chain<T>(T payload)
	{
		_item = payload as ItemData;
		return this;
	}

	public void Execute()
	{
		_invoke(_item.Index);
	}
}
