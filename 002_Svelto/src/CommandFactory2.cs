using System;
using Svelto.IoC;

internal sealed class CommandFactory2 : CommandFactory
{
	[Inject]
	public IContainer Container
	{
		private get;
		set;
	}

	public TCommand CreateCommand<TCommand>() where TCommand : ICommand, new()
	{
		TCommand val = new TCommand();
		Container.Inject(val);
		return val;
	}

	public TCommand CreateCommandWithArgs<TCommand>(params object[] list) where TCommand : ICommand
	{
		Type typeFromHandle = typeof(TCommand);
		TCommand val = (TCommand)Activator.CreateInstance(typeFromHandle, list);
		Container.Inject(val);
		return val;
	}

	public TCommand CreateCommandFrom<TCommand>(Func<ICommand> instantiator) where TCommand : ICommand
	{
		TCommand val = (TCommand)instantiator();
		Container.Inject(val);
		return val;
	}
}
