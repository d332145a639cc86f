/*
 * An entity engine that forwards each added or removed IInputComponent to every plugin's register
 * or unregister method. On each tick it runs every plugin's Execute, but only while the shared
 * toggle is enabled.
 */
using System;
using System.Collections.Generic;
using Framework.ES;

internal sealed class InputEngine : IEngine, Framework.Tick.ITickable
{
	private ToggleOptions scope;

	private List<IInputPlugin> inputPlugins;

	public InputEngine(ToggleOptions scope, params IInputPlugin[] inputPlugins)
	{
		this.scope = scope;
		// The array is copied into a list, so plugins register and execute in the order they were
		// passed.
		this.inputPlugins = new List<IInputPlugin>(inputPlugins);
	}

	public Type[] AcceptedComponents()
	{
		return new Type[1]
		{
			typeof(IInputComponent)
		};
	}

	public void Add(IComponent component)
	{
		if (component is IInputComponent)
		{
			foreach (IInputPlugin inputPlugin in inputPlugins)
			{
				inputPlugin.RegisterComponent(component as IInputComponent);
			}
		}
	}

	public void Remove(IComponent component)
	{
		if (component is IInputComponent)
		{
			foreach (IInputPlugin inputPlugin in inputPlugins)
			{
				inputPlugin.UnregisterComponent(component as IInputComponent);
			}
		}
	}

	public void Tick(float time)
	{
		if (!scope.enabled)
		{
			return;
		}
		foreach (IInputPlugin inputPlugin in inputPlugins)
		{
			inputPlugin.Execute();
		}
	}
}
