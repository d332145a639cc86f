/*
 * One cube button of the cube selector: the cube type it picks, its name, owned-count and sprite
 * widgets, and the object that takes the click (CubeSelectorLayout fills them in).
 */
using UnityEngine;

public sealed class SelectorCubeButton : MonoBehaviour
{
	public CubeTypeID type;
	public UILabel nameLabel;
	public UILabel numberOwnesLabel;
	public UISprite cubeSprite;
	public GameObject buttonRoot;
}
