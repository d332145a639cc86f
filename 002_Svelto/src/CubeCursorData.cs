/*
 * Plain data holder for one cube cursor: its position, facing, grid key, state flags and part
 * index.
 */
using UnityEngine;

internal sealed class CubeCursorData
{
	internal Vector3 position;
	internal Vector3 upDirection = Vector3.up;
	internal Byte3 gridKey;
	internal bool isDamaged;
	internal bool isVisible;
	internal bool isSelected;
	internal int partIndex = -1;
	internal ChunkStorage partProvider;
}
