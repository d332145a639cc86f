/*
 * Registers a callback that receives a float list and a uint list when tier data loads.
 */
using System;
using System.Collections.Generic;

public interface ITierData
{
    void OnTierDataLoaded(Action<List<float>, List<uint>> action);
}
