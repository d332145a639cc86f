/*
 * A value pair holding a cube's Byte3 grid location and its rotation quaternion.
 */
using UnityEngine;

public struct CubePlacedData
{
    public Byte3 gridLocation;
    public Quaternion rotation;
}
