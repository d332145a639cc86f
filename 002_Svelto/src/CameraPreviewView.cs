/*
 * The garage camera's settings, set in the scene: zoom distance and pitch limits, rotation and
 * zoom speeds. It registers itself with the OrbitCameraController on Start; the character input's
 * mouse axes then turn the camera around its target and its zoom input moves it nearer or farther.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class CameraPreviewView : MonoBehaviour, CharacterInputComponent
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

    public void HandleCharacterInput(InputCharacterData data)
    {
        if (data[CharacterInputAxis.MOUSE_X] != 0f || data[CharacterInputAxis.MOUSE_Y] != 0f)
            CameraController.Rotate(new Vector2(data[CharacterInputAxis.MOUSE_X], data[CharacterInputAxis.MOUSE_Y]));
        if (data[CharacterInputAxis.ZOOM_IN_OUT] != 0f)
            CameraController.Zoom(data[CharacterInputAxis.ZOOM_IN_OUT]);
    }
}
