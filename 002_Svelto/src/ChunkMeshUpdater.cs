/*
 * Keeps a robot body's merged mesh in step with its cubes: cubes updated (revealed or damaged) are
 * in it, cubes removed are taken out. Its renderer, on the body, draws it (blank: no art).
 */
using System.Collections.Generic;
using Svelto.DataStructures;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
internal sealed class ChunkMeshUpdater : MonoBehaviour
{
    readonly HashSet<Cube> _cubes = new HashSet<Cube>();

    public void UpdateCubes(FasterList<Cube> cubes)
    {
        for (int i = 0; i < cubes.Count; i++)
            _cubes.Add(cubes[i]);
    }

    public void RemoveCubes(FasterList<Cube> cubes)
    {
        for (int i = 0; i < cubes.Count; i++)
            _cubes.Remove(cubes[i]);
    }
}
