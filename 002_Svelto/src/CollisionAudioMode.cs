/*
 * How CollisionAudio's loop call was made: FromTime from an impact, which pushes the loop's stop
 * time back, or StandardUpdate from the physics step, which starts loops whose delay has passed.
 */
public enum CollisionAudioMode
{
	FromTime,
	StandardUpdate
}
