/*
 * A cube category tab: the category it stands for. Its UIToggleButtonBroadcaster sends it.
 */
using UnityEngine;

public sealed class UICubeCategoryButton : MonoBehaviour
{
	public CubeCategory cubeCategory;
}
