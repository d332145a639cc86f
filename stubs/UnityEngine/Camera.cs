/*
 * Stands in for UnityEngine.Camera, DepthTextureMode and RenderingPath: a view into the scene. It
 * renders nothing, but keeps its settings and maps between screen and world for real, as a
 * perspective camera filling the screen, which tells what its view holds.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
    }

    public class Camera : Behaviour
    {
        const float NearClipPlane = 0.3f;

        public Camera()
        {
            fieldOfView = 60f;
            farClipPlane = 1000f;
            layerCullDistances = new float[32];
            renderingPath = RenderingPath.UsePlayerSettings;
        }

        /// <summary>
        /// The first enabled camera tagged "MainCamera", or else the first enabled camera.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera[] cameras = allCameras;
                foreach (Camera camera in cameras)
                    if (camera.CompareTag("MainCamera"))
                        return camera;
                return cameras.Length == 0 ? null : cameras[0];
            }
        }

        /// <summary>
        /// The enabled cameras on active objects.
        /// </summary>
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled)
                        cameras.Add(camera);
                return cameras.ToArray();
            }
        }

        public float depth { get; set; }

        public float fieldOfView { get; set; }

        public float farClipPlane { get; set; }

        public bool isOrthoGraphic { get { return false; } }

        public float[] layerCullDistances { get; set; }

        public bool layerCullSpherical { get; set; }

        public RenderingPath renderingPath { get; set; }

        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>
        /// From the camera's position through the screen point, starting on the near plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 direction = transform.rotation * ViewDirection(position);
            return new Ray(transform.position + direction * NearClipPlane, direction.normalized);
        }

        /// <summary>
        /// The point seen at the screen position, position.z units in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }

        /// <summary>
        /// Whether the point lies in the camera's view: between its near and far planes, within the
        /// screen's edges at its depth.
        /// </summary>
        internal bool InView(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            Vector3 corner = ViewDirection(new Vector3(Screen.width, Screen.height, 0f));
            return local.z >= NearClipPlane && local.z <= farClipPlane && Mathf.Abs(local.x) <= corner.x * local.z && Mathf.Abs(local.y) <= corner.y * local.z;
        }

        /// <summary>
        /// In the camera's frame, the direction through a screen point scaled to depth 1: the
        /// screen spans tan(fieldOfView / 2) up and down, times the aspect ratio across.
        /// </summary>
        Vector3 ViewDirection(Vector3 position)
        {
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float x = 2f * position.x / Screen.width - 1f;
            float y = 2f * position.y / Screen.height - 1f;
            return new Vector3(x * halfHeight * aspect, y * halfHeight, 1f);
        }
    }
}
