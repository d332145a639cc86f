/*
 * Holds the selected cube type and its rotation, and raises OnCubeSelectedChanged with a
 * CubeTypeID.
 */
using System;

public interface ICubeHolder
{
    event Action<CubeTypeID> OnCubeSelectedChanged;

    CubeTypeID selectedCubeID
    {
        get;
        set;
    }

    int currentRotation
    {
        get;
        set;
    }
}
