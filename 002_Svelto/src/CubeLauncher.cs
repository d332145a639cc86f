/*
 * The launcher cube of a robot: the seat prompt engine receives it as a component and uses its
 * transform.
 */
using Framework.ES;
using UnityEngine;

public sealed class CubeLauncher : MonoBehaviour, IComponent
{
}
