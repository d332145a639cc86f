/*
 * Component that stores a cube's grid coordinate as a Byte3.
 */
using UnityEngine;

public class CubeGridLocation : MonoBehaviour {
	
	public Byte3 gridLocation;
}
