/*
 * Watches this object's height every frame. The first time it drops below -60, it reports the
 * state of the scene's terrain collider once, as a logged exception.
 */
using UnityEngine;

/// <summary>
/// This script is used to reveal a bug where something will disable and/or disable terrain throwing off the colliders
/// </summary>
public class InactiveTerrainDetector : MonoBehaviour
{
    private bool done = false;
    private Transform thisTransform;

    void Start()
    {
        this.thisTransform = this.GetComponent<Transform>();
    }

    void Update()
    {
        if (this.thisTransform != null && !this.done)
        {
            if (this.thisTransform.position.y < -60)
            {
                // FindObjectOfType skips inactive objects, so a terrain whose object is inactive
                // is reported as null.
                TerrainCollider terrain = FindObjectOfType<TerrainCollider>();

                if (terrain != null)
                {
                    bool active = terrain.gameObject.activeSelf;
                    bool enabled = terrain.enabled;
                    bool isTrigger = terrain.isTrigger;

                    Exception(string.Format("InactiveTerrainDetector: terrain active:{0}, enabled:{1}, isTrigger:{2} '{3}'",
                        active, enabled, isTrigger, terrain.name));
                }
                else
                {
                    Exception("InactiveTerrainDetector: terrain was null");
                }

                // Set after either report, so the check never runs again for this object.
                this.done = true;
            }
        }
    }

    void Exception(string msg)
    {
        Print.Log(msg);
        // The exception is only logged, not thrown, so Update carries on.
        Debug.LogException(new System.Exception(msg));
    }
}
