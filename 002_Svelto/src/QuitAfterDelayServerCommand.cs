/*
 * Ends the battle server once the match is over: the players get a few seconds to read the result
 * before the application quits.
 */
using System.Collections;
using Svelto.Tasks;
using UnityEngine;

internal sealed class QuitAfterDelayServerCommand : ICommand
{
	const float DelaySeconds = 5f;

	public void Execute()
	{
		TaskRunner.Instance.Run(QuitAfterDelay(DelaySeconds));
	}

	private IEnumerator QuitAfterDelay(float remainingSeconds)
	{
		while ((remainingSeconds -= Time.deltaTime) > 0f)
		{
			yield return null;
		}
		Application.Quit();
	}
}
