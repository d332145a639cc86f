/*
 * The garage scene's audio, cursor, camera, HUD and debug behaviours, as the scene holds them
 * under the context: the host adds them to the garage root after the other views (the main camera
 * from GarageBuildViews gets the menu blur; the orbit camera's settings go on GarageViews'
 * CameraPreviewView). The music and effects groups, the custom cursor and the object following
 * the mouse, the cursor re-lock on focus, a HUD part with a billboard (off while the cursor is
 * free), a HUD panel hidden while a menu is open, the frame-rate overlay and tracker with the
 * on-screen console, a lamp whose light or projector stays by quality level, a spinning turntable,
 * a screen whose texture scrolls (on a blank material), a button playing its pressed animation
 * when clicked, the depot console in front of the camera and the tech-tree console behind it, and
 * on the camera its fog and the image-effect quality setter with a setting for each quality level.
 */
using Fabric;
using UnityEngine;
using static SceneObjects;

public static class GarageDeviceViews
{
    public static void Add(GameObject root)
    {
        GameObject camera = root.transform.Find("Camera").gameObject;
        camera.AddComponent<InterfaceBlurEffect>();
        // The camera's fog, and the image-effect settings of each of the engine's six quality levels
        // (set while the camera is off: the setter reads them when enabled).
        camera.AddComponent<GlobalFog>();
        camera.SetActive(false);
        camera.AddComponent<ImageEffectsQualitySetter>().qualityLevelSettings = new ImageFXQSetting[] { new ImageFXQSetting(), new ImageFXQSetting(), new ImageFXQSetting(), new ImageFXQSetting(), new ImageFXQSetting(), new ImageFXQSetting() };
        camera.SetActive(true);
        CameraPreviewView preview = root.transform.Find("CameraPreviewView").GetComponent<CameraPreviewView>();
        preview.distanceMin = 4f;
        preview.distanceMax = 20f;
        preview.pitchMin = 10f;
        preview.pitchMax = 60f;
        preview.rotationSpeed = 90f;
        preview.zoomSpeed = 50;

        AudioVolumeSetter audio = Add<AudioVolumeSetter>(root, "Audio");
        audio.musicGroupComp = Add<GroupComponent>(audio.gameObject, "Music");
        audio.afxGroupComp = Add<GroupComponent>(audio.gameObject, "Effects");

        Add<CursorInit>(root, "Cursor").cursorTexture = new Texture();
        Add<FollowMouse>(root, "MouseFollower").depth = 10f;
        Add<ForceCursorLock>(root, "CursorLock");
        Add<LookAtCamera>(Add<DisableOnGUIOpen>(root, "Hud").gameObject, "Marker");
        Add<HUDCursorModeHider>(root, "HudPanel");

        GameObject debug = Add<FrameRateCounter>(root, "Debug").gameObject;
        debug.AddComponent<FrameRateTracker>();
        debug.AddComponent<PellelixConsoleRender>();

        GameObject lamp = Add<LightSwitcher>(root, "Lamp").gameObject;
        Add<Light>(lamp, "Light");
        Add<Projector>(lamp, "Projector");

        Add<ContinuousRotation>(root, "Turntable");
        UVScrollMaterialOverTime scroll = Add<UVScrollMaterialOverTime>(root, "ScrollingScreen");
        scroll.scrollSpeed = new Vector2(0.5f, 0f);
        scroll.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { new Material(new Shader()) };
        CubeTypeSelectorButton button = Add<CubeTypeSelectorButton>(root, "CubeTypeButton");
        button.AnimationContainer = Add<Animation>(button.gameObject, "Animation").gameObject;

        Console(root, "DepotConsole", ConsoleType.ResourceDepot, Vector3.zero);
        Console(root, "TechTreeConsole", ConsoleType.TechTree, new Vector3(0f, 0f, -30f));
    }

    static void Console(GameObject root, string name, ConsoleType type, Vector3 screen)
    {
        ConsolePrompt console = Add<ConsolePrompt>(root, name);
        console.consoleType = type;
        console.distance = 15f;
        console.angle = 30f;
        console.promptTarget = new GameObject("Screen");
        console.promptTarget.transform.parent = console.transform;
        console.promptTarget.transform.position = screen;
    }
}
