/*
 * Six per-face flags, all true by default, serializable so Unity can store and show them.
 */
using System;
using UnityEngine;

[Serializable]
public class CubeOccludingFaces
{
	public bool up = true;
	public bool down = true;
	public bool left = true;
	public bool right = true;
	public bool back = true;
	public bool front = true;
}
