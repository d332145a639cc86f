/*
 * One occupied cell of a machine's build grid: the cube holding it, that cube's object, and the
 * grid position of the cube itself. A cube that spans several cells sits in each of them, so a
 * cell whose position differs from its own index is part of a larger cube placed elsewhere.
 */
using UnityEngine;

internal sealed class Cell
{
    private readonly Cube cube;
    private readonly GameObject gameObject;
    private readonly Byte3 position;

    public Cell(Byte3 position, Cube cube, GameObject gameObject)
    {
        this.position = position;
        this.cube = cube;
        this.gameObject = gameObject;
    }

    public Cube GetCube()
    {
        return cube;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public Byte3 GetPosition()
    {
        return position;
    }
}
