/*
 * The two opposite corners of a team base's capture trigger box, in the base cube's space.
 */
using UnityEngine;

internal sealed class TeamBaseTriggerBounds
{
    public Vector3[] bounds = new Vector3[2];
}
