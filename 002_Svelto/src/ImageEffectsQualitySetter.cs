/*
 * Applies the qualityLevelSettings entry that matches Unity's current quality level. It sets this
 * camera's layer cull distances, SSAO, FXAA, bloom and HDR, and forward or deferred rendering on
 * every non-UI camera, and it always removes global fog. Setup runs on enable and again after any
 * render in which the quality level differs from the one it last applied, so a settings change
 * shows from the next render.
 */
using UnityEngine;

#pragma warning disable CS0618 // Type or member is obsolete

public sealed class ImageEffectsQualitySetter : MonoBehaviour
{
    // Setup the Graphics Quality configuration, best to look at the script inspector
    // Private access variables
    private int currentQualityLevel;

    // Public access variables
    public ImageFXQSetting[] qualityLevelSettings;

    void OnEnable()
    {
        Setup();
    }

    void OnPostRender()
    {
        if (currentQualityLevel != QualitySettings.GetQualityLevel())
        {
            Setup();
        }
    }

    void Setup()
    {
        // Store culling distance, currently requrires users to have the same cullings as defined in Unity
        currentQualityLevel = QualitySettings.GetQualityLevel();
        Camera cam = GetComponent<Camera>();
        // Holds one distance per Unity layer, 32 in all; a layer left at zero is culled at the
        // camera's far clip plane.
        float[] cullingDistances = new float[32];

        // Layer thirteen is fixed at 650 whatever the quality level, while layers eight, six and
        // ten follow the setting.
        cullingDistances[PhysicsLayers.LayerIndexThirteen] = 650;
        // The array needs an entry for every quality level, because the index is the level itself.
        cullingDistances[PhysicsLayers.LayerIndexEight] = qualityLevelSettings[currentQualityLevel].CullingDistance;
        cullingDistances[PhysicsLayers.LayerIndexSix] = qualityLevelSettings[currentQualityLevel].CullingDistance;
        cullingDistances[PhysicsLayers.LayerIndexTen] = qualityLevelSettings[currentQualityLevel].CullingDistance;

        cam.layerCullDistances = cullingDistances;
        // Measures each layer distance as a sphere around the camera rather than along its view
        // axis.
        cam.layerCullSpherical = true;

        // Setup Enabled Image effects
        SSAOEffect ssao = GetComponent<SSAOEffect>();
        if (ssao != null)
        {
            if (!qualityLevelSettings[currentQualityLevel].SSAOOn)
            {
                Print.LogWarning("Ambient Occlusion switched off");
                ssao.enabled = false;
            }
            else
            {
                Print.LogWarning("Ambient Occlusion switched on");
                ssao.enabled = true;
            }
        }

        // Setup Enabled FXAA
        AntialiasingAsPostEffect fxaa = GetComponent<AntialiasingAsPostEffect>();
        if (fxaa != null)
        {
            if (!qualityLevelSettings[currentQualityLevel].AA)
            {
                Print.LogWarning("Antialiasing FXAA switched off");
                fxaa.enabled = false;
            }
            else
            {
                Print.LogWarning("Antialiasing FXAA switched on");
                fxaa.enabled = true;
            }
        }

        // Remove any Thicc Fog
        GlobalFog fog = GetComponent<GlobalFog>();
        if (fog != null)
        {
            // Destroy takes effect at the end of the frame, so clearing the reference is what
            // makes the depth check below treat the fog as gone.
            Destroy(fog);
            fog = null;
        }

        if (!qualityLevelSettings[currentQualityLevel].DeferredShading)
        {
            Print.LogWarning("Deferred Shading switched off");
            foreach (Camera camera in Camera.allCameras)
            {
                // Cameras that have a UICamera keep their rendering path.
                if (camera.GetComponent<UICamera>() == null)
                { 
                    camera.renderingPath = RenderingPath.Forward;
                }
            }
        }
        else
        {
            foreach (Camera camera in Camera.allCameras)
            {
                if (camera.GetComponent<UICamera>() == null)
                {
                    camera.renderingPath = RenderingPath.DeferredLighting;
                }
            }
        }

        // Switch off the depth texture if nothing is enabled that reads the depth
        if (fxaa == null || !fxaa.enabled)
        {
            // The depth texture is switched off only when FXAA, SSAO and fog are all absent or
            // disabled; otherwise its mode is left as it was.
            if (ssao == null || !ssao.enabled)
            {
                if (fog == null || !fog.enabled)
                {
                    cam.depthTextureMode = DepthTextureMode.None;
                }
            }
        }

        BloomAndLensFlares bloom = GetComponent<BloomAndLensFlares>();
        if (bloom != null)
        {
            // HDROff and HDROn both enable bloom and differ only in the HDR mode they set on it.
            if (qualityLevelSettings[currentQualityLevel].BloomAndFlares == BloomAndFlaresModes.Off)
            {
                Print.LogWarning("Bloom and Flares are switched off");
                bloom.enabled = false;
            }
            else if (qualityLevelSettings[currentQualityLevel].BloomAndFlares == BloomAndFlaresModes.HDROff)
            {
                Print.LogWarning("Bloom switched on and HDR switched off");
                bloom.enabled = true;
                bloom.hdr = HDRBloomMode.Off;
            }
            else if (qualityLevelSettings[currentQualityLevel].BloomAndFlares == BloomAndFlaresModes.HDROn)
            {
                Print.LogWarning("Bloom switched on and HDR switched on");
                bloom.enabled = true;
                bloom.hdr = HDRBloomMode.On;
            }
        }
    }

}
