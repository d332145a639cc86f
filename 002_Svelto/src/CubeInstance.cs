/*
 * Physics values set on a cube's prefab, which a Cube copies when the object is built.
 */
using UnityEngine;

public class CubeInstance : MonoBehaviour
{
    public float mass = 5f;
    public float drag;
    public float angularDrag = 0.04f;
}
