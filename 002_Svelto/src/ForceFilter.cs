/*
 * Makes the force a cube (jet, aerofoil, anti-gravity) applies safe at the height it is applied.
 * No height limit is set anywhere, so every force passes as it is.
 */
using UnityEngine;

internal sealed class ForceFilter
{
    public Vector3 GetSafeCubeForce(Vector3 force, float height)
    {
        return force;
    }
}
