/*
 * Freezes or resumes game time by setting Unity's time scale to 0 or 1, and only when the game is
 * not multiplayer.
 */
using UnityEngine;

internal sealed class PauseCommand : ListenerBase {
	public PauseCommand () : base ()
	{
	}

	public void SetPaused (bool frozen)
	{
		if (!GameSettings.IsMultiplayer ()) {
			if (frozen) {
				Time.timeScale = 0;
			}
			 else {
				Time.timeScale = 1;
			}
		}
	}
}
