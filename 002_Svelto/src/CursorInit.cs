/*
 * The custom cursor's settings, set in the scene: the texture, its hot spot and how it is drawn.
 * Its start (globals_assembly.cs) hands them to the cursor.
 */
using UnityEngine;

public partial class CursorInit : MonoBehaviour
{
	public Texture cursorTexture;

	public Vector2 hotSpot;

	public CursorMode cursorMode;
}
