/*
 * Looks up a depot Balance for each cube, exposes a sell scale and takes a setter for a callback
 * on catalog load.
 */
using System;

public interface ICubeDepotData
{
    Action RunWhenCatalogLoaded { set; }
    float sellScale { get; }

    Balance GetDepotData(CubeTypeID type);

    bool IsCubeInDepot(CubeTypeID type);
}
