/*
 * ICubeFactory for simulation cubes, built with or without a given position and rotation.
 */
using UnityEngine;

public interface ISimulationCubeFactory : ICubeFactory
{
    GameObject BuildCube(CubeTypeID ID, Vector3 position, Quaternion rotation);
    GameObject BuildCube(CubeTypeID ID);
}
