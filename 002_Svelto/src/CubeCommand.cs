/*
 * Chain stores an ItemData payload and returns itself. Execute passes that item's Index to
 * InvokeReset, so Chain with an ItemData must come first.
 */
using Svelto.IoC;

internal sealed class CubeCommand : CommandBase, ICommand
{
	private ItemData mItem;

	[Inject]
	public KeyedEventHub CubeEnsurer { private get; set; }

	public ICommand Chain<T>(T payload)
	{
		mItem = payload as ItemData;
		return this;
	}

	public void Execute()
	{
		CubeEnsurer.InvokeReset(mItem.Index);
	}
}
