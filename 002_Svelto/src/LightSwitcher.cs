/*
 * At start, quality levels 0 to 2 keep the child Projector, set it to ignore
 * PhysicsLayers.CollisionMask and destroy the child Light. Higher levels destroy the Projector
 * instead.
 */
using UnityEngine;

public sealed class LightSwitcher : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
	    if (QualitySettings.GetQualityLevel() <= 2)
	    {
            Projector projector = GetComponentInChildren<Projector>();
            projector.ignoreLayers = PhysicsLayers.CollisionMask;
            Light light = GetComponentInChildren<Light>();
            Destroy(light);
	    }
        else
	    {
            Destroy(GetComponentInChildren<Projector>());
	    }
	}
	
}
