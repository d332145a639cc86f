/*
 * Depot button layout record holding a Vector2 position plus an integer row and column.
 */
using UnityEngine;

public struct DepotButtonData
{
    private Vector2 position;
    private int row;
    private int column;
}
