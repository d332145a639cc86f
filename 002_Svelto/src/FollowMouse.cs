/*
 * The depth (world z) at which the object follows the mouse (globals_assembly.cs), set in the scene.
 */
using UnityEngine;

public partial class FollowMouse : MonoBehaviour
{
	public float depth;
}
