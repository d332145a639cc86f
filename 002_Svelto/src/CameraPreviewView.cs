/*
 * The garage camera's settings, set in the scene: zoom distance and pitch limits, rotation and
 * zoom speeds. It registers itself with the OrbitCameraController on Start.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class CameraPreviewView : MonoBehaviour
{
    public float distanceMin;
    public float distanceMax;
    public float pitchMin;
    public float pitchMax;
    public float rotationSpeed;
    public int zoomSpeed;

    [Inject]
    internal OrbitCameraController CameraController { private get; set; }

    void Start()
    {
        CameraController.SetCameraView(this);
    }
}
