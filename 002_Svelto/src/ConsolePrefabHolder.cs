/*
 * Holds a prefab reference set in the Inspector; the component has no behaviour of its own.
 */
using UnityEngine;

public sealed class ConsolePrefabHolder : MonoBehaviour
{
    public GameObject prefab;

	void Awake () 
	{
	
	}
}
