/*
 * A path AI robots follow in the battle scene: its nodes in order, and whether it is meant for
 * large robots. It offers itself to the AI minds (AIMindManager) when the scene starts.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class PathController : MonoBehaviour
{
    public bool IsLargePath;
    public PathNode[] nodes;

    [Inject]
    internal AIMindManager MindManager { private get; set; }

    void Start()
    {
        MindManager.RegisterPath(this);
    }
}
