/// <summary>
/// Supplies the camera orientation as a Unity Quaternion.
/// </summary>
public interface ICameraPosition
{
	UnityEngine.Quaternion GetCameraOrientation();
}
