/*
 * Serializable catalog entry for one cube type. It holds the display name and sprite, the active
 * flag the selector checks, the prefab, a description and six stat strings, persistent data
 * carrying the category, and item codes hidden from the inspector.
 */
using UnityEngine;
using System;

[Serializable]
public sealed class CubeTypeData{
	public string name;
	public bool active;
	public string spriteName;
	public GameObject prefab;
	public string description;
	public string stat1;
	public string stat2;
	public string stat3;
	public string stat4;
	public string stat5;
	public string stat6;
	public PersistentCubeData cubeData;
	[HideInInspector]
	public string itemCode;
	[HideInInspector]
	public uint itemCodeValue;
}
