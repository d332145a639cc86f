/*
 * Builds commands in one of three ways: the parameterless constructor, reflection with constructor
 * arguments, or a caller-supplied delegate. Each is passed through the injected container, so its
 * [Inject] properties are filled before it is returned.
 */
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

	public TCommand Create<TCommand>() where TCommand : ICommand, new()
	{
		TCommand val = new TCommand();
		Container.Inject(val);
		return val;
	}

	public TCommand CreateWithArgs<TCommand>(params object[] list) where TCommand : ICommand
	{
		Type typeFromHandle = typeof(TCommand);
		TCommand val = (TCommand)Activator.CreateInstance(typeFromHandle, list);
		Container.Inject(val);
		return val;
	}

	public TCommand CreateWith<TCommand>(Func<ICommand> instantiator) where TCommand : ICommand
	{
		TCommand val = (TCommand)instantiator();
		Container.Inject(val);
		return val;
	}
}
