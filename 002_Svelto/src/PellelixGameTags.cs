/*
 * Tags given to objects in the scene: a behaviour tagged CursorBehaviourFriend stays enabled when a
 * GUI opens (DisableOnGUIOpen).
 */
internal static class PellelixGameTags
{
	public const string CursorBehaviourFriend = "CursorBehaviourFriend";
}
