/*
 * Temporarily raises two camera layers' cull distances to the main camera's far clip plane and can
 * put the earlier values back. Apply saves the originals only on its first call, so repeated calls
 * keep them.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class LayerCullDistanceOverride
{
    private readonly Dictionary<int, float> savedDistances = new Dictionary<int, float>();

    private bool hasSaved;

    public void Apply()
    {
        Camera main = Camera.main;
        float[] layerCullDistances = main.layerCullDistances;
        // Once set, hasSaved is never cleared, so values saved by the first Apply are what every
        // later Restore writes back.
        if (!hasSaved)
        {
            savedDistances[PhysicsLayers.LayerIndexEight] = layerCullDistances[PhysicsLayers.LayerIndexEight];
            savedDistances[PhysicsLayers.LayerIndexTen] = layerCullDistances[PhysicsLayers.LayerIndexTen];
            hasSaved = true;
        }

        float farClipPlane = main.farClipPlane;
        layerCullDistances[PhysicsLayers.LayerIndexEight] = farClipPlane;
        layerCullDistances[PhysicsLayers.LayerIndexTen] = farClipPlane;
        // Reassigned after editing because Unity's getter returns a copy of the array.
        main.layerCullDistances = layerCullDistances;
    }

    public void Restore()
    {
        // Restore does nothing if Apply has never run.
        if (!hasSaved)
        {
            return;
        }

        Camera main = Camera.main;
        float[] layerCullDistances = main.layerCullDistances;
        layerCullDistances[PhysicsLayers.LayerIndexEight] = savedDistances[PhysicsLayers.LayerIndexEight];
        layerCullDistances[PhysicsLayers.LayerIndexTen] = savedDistances[PhysicsLayers.LayerIndexTen];
        main.layerCullDistances = layerCullDistances;
    }
}
