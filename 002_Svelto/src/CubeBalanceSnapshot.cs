/*
 * Plain holder that pairs a per-cube-type balance table with one scale factor, both set by the
 * constructor.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class CubeBalanceSnapshot
{
    public Dictionary<CubeTypeID, Balance> Balances;

    public float Scale;

    public CubeBalanceSnapshot(Dictionary<CubeTypeID, Balance> balances, float scale)
    {
        Balances = balances;
        Scale = scale;
    }
}
