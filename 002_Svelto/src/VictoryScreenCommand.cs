/*
 * Runs a server command unless the local player is dead, then builds the victory screen and posts
 * its sound event. Through the task runner it waits for the screen's animation to stop, plus one
 * second, before executing a DismissErrorCommand.
 */
using System.Collections;
using Fabric;
using Svelto.Context;
using Svelto.IoC;
using UnityEngine;

internal sealed class VictoryScreenCommand : ICommand
{
	[Inject]
	public CommandFactory CommandFactory
	{
		private get;
		set;
	}

	[Inject]
	public ChunkRepository LevelStateService
	{
		private get;
		set;
	}

	[Inject]
	public GameObjectFactory PrefabFactory
	{
		private get;
		set;
	}

	public void Execute()
	{
		if (!LevelStateService.IsLocalPlayerDead())
		{
			ServerCommand serverCommand = CommandFactory.Create<ServerCommand>();
			serverCommand.Execute();
		}
		PlayVictoryScreen();
	}

	private void PlayVictoryScreen()
	{
		GameObject gameObject = PrefabFactory.Build(Prefabs.Teams.VictoryScreen);
		EventManager.Instance.PostEvent(StringDecoder.GetString(-62520915), EventAction.PlaySound);
		TaskRunner.Instance.Run(ShowScreen(gameObject.animation));
	}

	private IEnumerator ShowScreen(Animation anim)
	{
		// Checked once per frame; if the animation is not playing at the start, control goes
		// straight to the one-second wait.
		while (anim.isPlaying)
		{
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		DismissErrorCommand nextCommand = CommandFactory.Create<DismissErrorCommand>();
		nextCommand.Execute();
	}
}
